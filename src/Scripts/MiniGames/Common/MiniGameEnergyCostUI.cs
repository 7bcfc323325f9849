/*
 * Shows the active mini game's energy cost on a label, using its own UILabel if none is assigned,
 * and leaves the text unchanged when no manager or active game is present.
 */
using UnityEngine;

namespace Evlevo.MiniGames {
    public class MiniGameEnergyCostUI : MonoBehaviour {
        public UILabel label;

        private void Start() {
            if (label == null) label = GetComponent<UILabel>();

            if(!MiniGameManager.IsManagerActive() || (MiniGameManager.ActiveGameMeta == null))return;

            label.text = MiniGameManager.ActiveGameMeta.energyCost.ToString();
        }
    }
}
