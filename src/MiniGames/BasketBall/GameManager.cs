/*
 * Runs the basketball game on top of the shared timed round. Each frame while Playing, it spawns a
 * ball when none is left, turns a mouse press and release into a throw, and settles a ball that
 * Ball has marked as through the hoop or on the ground. Settling changes the score, may add
 * seconds and destroys the ball, so the next frame spawns another. Score and clock changes go out
 * as ScoreChange and TimeLeftChange. At zero the round ends only once no ball is flying, so a last
 * throw still counts.
 */
using System;
using UnityEngine;

namespace MiniGames.BasketBall
{
    /// <summary>
    /// The basketball: a swipe throws the ball at the hoop while the clock runs. A basket scores and adds seconds, a
    /// clean one more; a ball that drops to the ground costs points. A ball still flying at zero is the last shot.
    /// </summary>
    public class GameManager : HostedGameManager<GameManager, IBasketGateway, ISetting>
    {
        private const string ThrowSound = "sfx_minigame_basket_throw";
        private const string BasketSound = "sfx_minigame_basket_score";

        public GameObject ballPrefab;
        /// <summary>
        /// Scales the swipe's length in pixels into velocity: a swipe of (100, 300) gives (2, 6,
        /// 6), so the upward part also sends the ball toward the hoop.
        /// </summary>
        public float throwPower = 0.02f;

        public event Action<int, int, ScoreType> ScoreChange;
        public event Action<float, float, bool> TimeLeftChange;

        private bool _swiping;
        private Vector3 _swipeStart;

        public Ball activeBall { get; private set; }

        protected override float roundTime
        {
            get { return settings.gameTime; }
        }

        protected override bool CanFinish()
        {
            return activeBall == null || activeBall.state != BallState.InAir;
        }

        protected override void OnTimeLeftChange(float deltaTime, bool isTimer)
        {
            if (TimeLeftChange != null)
            {
                TimeLeftChange(timeLeft, deltaTime, isTimer);
            }
        }

        protected override void ResetRound()
        {
            if (activeBall != null)
            {
                DropBall();
            }
            // Raises ScoreChange with the last round's score as the old value, so listeners see
            // the score go back to zero.
            ChangeScore(0, ScoreType.None);
        }

        protected override void Update()
        {
            base.Update();
            if (gameState != MiniGameState.Playing)
            {
                return;
            }

            if (activeBall == null)
            {
                if (timeLeft <= 0f)
                {
                    return;
                }
                NewBall();
            }

            switch (activeBall.state)
            {
                case BallState.Ready:
                    // Once the clock is at zero no throw starts. The Ready ball stays, and the
                    // base class ends the round because CanFinish allows it.
                    if (timeLeft <= 0f)
                    {
                        break;
                    }
                    if (Input.GetMouseButton(0) && !_swiping)
                    {
                        _swiping = true;
                        _swipeStart = Input.mousePosition;
                    }
                    else if (!Input.GetMouseButton(0) && _swiping)
                    {
                        _swiping = false;
                        Vector3 swipe = Input.mousePosition - _swipeStart;
                        activeBall.Throw(new Vector3(swipe.x, swipe.y, swipe.y) * throwPower);
                        gateway.PlaySound(ThrowSound);
                    }
                    break;
                case BallState.InHole:
                    gateway.PlaySound(BasketSound);
                    bool flawless = !activeBall.touchedRim;
                    ChangeScore(score + settings.basketPoint + (flawless ? settings.flawlessBonus : 0),
                                flawless ? ScoreType.Flawless : ScoreType.Basket);
                    // A basket made after zero gets no seconds, so a last shot can score but can't
                    // reopen the clock.
                    if (timeLeft > 0f)
                    {
                        AddTime(settings.basketTime);
                    }
                    DropBall();
                    break;
                case BallState.OnGround:
                    // The score never goes below 0: 3 points with a penalty of 5 leaves 0.
                    ChangeScore(Mathf.Max(0, score - settings.missPenalty), ScoreType.Miss);
                    DropBall();
                    break;
            }
        }

        private void ChangeScore(int newScore, ScoreType type)
        {
            int oldScore = score;
            score = newScore;
            if (ScoreChange != null)
            {
                ScoreChange(oldScore, score, type);
            }
        }

        private void DropBall()
        {
            Destroy(activeBall.gameObject);
            activeBall = null;
        }

        private void NewBall()
        {
            activeBall = Instantiate(ballPrefab, transform).GetComponent<Ball>();
            activeBall.state = BallState.Ready;
        }
    }
}
