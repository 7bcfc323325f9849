/*
 * Shows a bonus amount in a localized label that fades out and then returns itself to the object
 * pool; each set of Bonus restarts the timer.
 */
using UnityEngine;

namespace Evlevo.MiniGames
{
    public class CutterBonusUI : MonoBehaviour
    {
        private float alpha;
        private UILabel bonusLabel;
        private LocalizedLabelUI localizedLabel;
        
        public int Bonus
        {
            set
            {
                // alpha counts down from 2 in seconds, and Mathf.Lerp clamps it at 1. The label
                // therefore stays opaque for one second and then fades: at alpha 0.25 the opacity
                // is 0.25.
                alpha = 2;
                LocalizedLabel.SetReplacementList("Amount",value.ToString());
            }
        }
        private UILabel Label
        {
            get
            {
                if (bonusLabel == null)
                {
                    bonusLabel = GetComponent<UILabel>();
                }
                return bonusLabel;
            }
        }
        private LocalizedLabelUI LocalizedLabel
        {
            get
            {
                if (localizedLabel == null)
                {
                    localizedLabel = GetComponent<LocalizedLabelUI>();
                }
                return localizedLabel;
            }
        }
        
        private void Update()
        {
            // Recycling starts once alpha drops below zero; that frame still decrements alpha and
            // applies the colour.
            if (alpha < 0)
            {
                ObjectPool.Recycle(gameObject);
            }
            alpha -= Time.deltaTime;
            UpdateColor();
        }
        private void UpdateColor()
        {
            Color newColor = Label.color;
            newColor.a = Mathf.Lerp(0, 1, alpha);
            Label.color = newColor;
        }
    }
}
