/*
 * Spawns floating bonus and combo labels over cut points. Start subscribes to the Fruit Cutter
 * GameManager's events and prepares the pools. Each bonus spawns a new label, while one combo
 * label is reused until the combo resets.
 */
using UnityEngine;

namespace Evlevo.MiniGames
{
    public class CutterScoreEffectUI : MonoBehaviour
    {
        public GameObject bonusEffectUI;
        public GameObject comboEffectUI;
        
        private int comboThreshold;
        private CutterComboUI current;
        private bool resetCombo;

        private void OnBonusScore(int bonus, Vector3 position)
        {
            GameObject effect = ObjectPool.Spawn(bonusEffectUI);
            effect.transform.SetParent(gameObject.transform);
            effect.transform.localScale = Vector3.one;

            SetUiPosition(effect, position);
            effect.GetComponent<CutterBonusUI>().Bonus = bonus;
        }

        private void OnComboChange(int combo, Vector3 position)
        {
            // A zero combo only marks a reset. The next combo at or above comboThreshold spawns a
            // fresh label, and combos below the threshold are ignored.
            if (combo == 0)
            {
                resetCombo = true;
                return;
            }
            if (combo >= comboThreshold)
            {
                if (resetCombo || current == null)
                {
                    current = ObjectPool.Spawn(comboEffectUI).GetComponent<CutterComboUI>();
                    current.gameObject.transform.SetParent(gameObject.transform);
                    current.transform.localScale = Vector3.one;

                    SetUiPosition(current.gameObject, position);
                    resetCombo = false;
                }
                // With comboThreshold 3 and comboPoint 10, combo 3 spawns a label showing 30 and
                // combo 4 updates it to 40; after combo 0, combo 3 spawns a new label.
                current.Combo = combo*global::MiniGames.FruitCutter.GameManager.settings.comboPoint;
            }
        }
        private void SetUiPosition(GameObject obj, Vector3 position)
        {
            // World goes to screen through the main camera, then to UI world through the NGUI
            // camera, at the UI camera's z; the random tilt is up to 30 degrees either way.
            Vector3 uiPosition = Camera.main.WorldToScreenPoint(position);
            uiPosition = UICamera.mainCamera.ScreenToWorldPoint(uiPosition);
            uiPosition.z = UICamera.mainCamera.transform.position.z;

            Vector3 uiRotation = Vector3.zero;
            uiRotation.z = Random.Range(-30f, 30f);

            obj.transform.position = uiPosition;
            obj.transform.eulerAngles = uiRotation;
        }

        private void Start()
        {
            global::MiniGames.FruitCutter.GameManager.Instance.BonusScoreEvent += OnBonusScore;
            global::MiniGames.FruitCutter.GameManager.Instance.ComboChange += OnComboChange;

            comboThreshold = global::MiniGames.FruitCutter.GameManager.settings.comboThreshold;

            ObjectPool.CreatePool(comboEffectUI, 2);
            ObjectPool.CreatePool(bonusEffectUI, 1);
        }
    }
}
