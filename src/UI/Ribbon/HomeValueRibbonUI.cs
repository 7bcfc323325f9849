using UnityEngine;

namespace UI.Ribbon
{
    /// <summary>
    /// The home value ribbon: home value drops fly to its target, and it bounces when one reaches it.
    /// </summary>
    public class HomeValueRibbonUI : RibbonUIBase
    {
        public GameObject target;

        public GameObject Target
        {
            get { return target != null ? target : (icon != null ? icon.gameObject : gameObject); }
        }

        public void OnReached()
        {
            iTween.PunchScale(Target, Vector3.one * 0.3f, 0.5f);
        }
    }
}
