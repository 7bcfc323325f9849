using UnityEngine;

/// <summary>
/// A label of the basketball round's time left: Init follows the round's clock, OnTimeLeftChange shows each tick.
/// </summary>
public abstract class TimeLeftUI : MonoBehaviour
{
    private MiniGames.BasketBall.GameManager round;

    protected abstract void OnTimeLeftChange(float time, float deltaTime, bool isTimer);

    protected void Init()
    {
        round = MiniGames.BasketBall.GameManager.Instance;
        if (round != null)
        {
            round.TimeLeftChange += OnTimeLeftChange;
        }
    }

    protected virtual void OnDestroy()
    {
        if (round != null)
        {
            round.TimeLeftChange -= OnTimeLeftChange;
        }
    }
}
