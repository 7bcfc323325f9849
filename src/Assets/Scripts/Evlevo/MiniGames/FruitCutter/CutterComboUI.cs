/*
 * Fades a combo label and then recycles it to the pool. CutterScoreEffectUI keeps one instance and
 * sets Combo again and again, and each set restarts the two-second fade and updates the Amount
 * text.
 */
using UnityEngine;

namespace Evlevo.MiniGames
{
    public class CutterComboUI : MonoBehaviour
    {
        private float alpha;
        private UILabel comboLabel;
        private LocalizedLabelUI localizedLabel;
        
        public int Combo
        {
            set
            {
                // Each new combo value restores alpha to 2, so a label kept busy by quick combos
                // stays fully visible.
                alpha = 2;
                LocalizedLabel.SetReplacementList("Amount",value.ToString());
            }
        }
        private UILabel Label
        {
            get
            {
                // Label and LocalizedLabel cache GetComponent on first use, so both components
                // must sit on this same object.
                if (comboLabel == null)
                {
                    comboLabel = GetComponent<UILabel>();
                }
                return comboLabel;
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
