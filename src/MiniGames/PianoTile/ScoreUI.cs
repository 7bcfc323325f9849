/*
 * Subscribes the subclass's OnScoreChange to the piano tiles manager in Start, so
 * GameManager.Instance must exist by then, and unsubscribes on destroy only while that manager
 * still lives.
 */
using UnityEngine;

namespace MiniGames.PianoTile
{
    /// <summary>
    /// Shows the piano tiles' score as it changes.
    /// </summary>
    public abstract class ScoreUI : MonoBehaviour
    {
        protected abstract void OnScoreChange(int score);

        protected virtual void Start()
        {
            GameManager.Instance.ScoreChange += OnScoreChange;
        }

        protected virtual void OnDestroy()
        {
            if (GameManager.Instance != null)
            {
                GameManager.Instance.ScoreChange -= OnScoreChange;
            }
        }
    }
}
