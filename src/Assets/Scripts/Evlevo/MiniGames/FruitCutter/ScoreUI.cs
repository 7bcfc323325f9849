using UnityEngine;

/// <summary>
/// A label of the fruit cutter's score: Init follows the round's score, OnScoreChange shows each new value.
/// </summary>
public abstract class ScoreUI : MonoBehaviour
{
    private MiniGames.FruitCutter.GameManager round;

    protected abstract void OnScoreChange(int score);

    protected void Init()
    {
        round = MiniGames.FruitCutter.GameManager.Instance;
        if (round != null)
        {
            round.ScoreChange += OnScoreChange;
        }
    }

    protected virtual void OnDestroy()
    {
        if (round != null)
        {
            round.ScoreChange -= OnScoreChange;
        }
    }
}
