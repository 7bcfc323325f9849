using System;
using System.Collections;
using MiniGames.Utility;
using UnityEngine;

namespace MiniGames
{
    /// <summary>
    /// The round the timed mini-games (fruit cutter, piano tiles, basketball) share: a countdown, play against the
    /// clock, an optional continue offer when the time is up, and the final score handed out as the game result.
    /// Each game's GameManager adds its own rules of scoring.
    /// </summary>
    public abstract class TimedGameManager : MonoBehaviour, IMiniGame
    {
        private const int CountdownSeconds = 3;

        public event Action<int> Countdown;
        public event Action<IMiniGameScore> GameResult;
        public event Action<MiniGameState> GameStateChange;

        private MiniGameState _gameState = MiniGameState.Idle;
        private Coroutine _countdown;

        protected int score;
        protected float timeLeft;

        public MiniGameState gameState
        {
            get { return _gameState; }
        }

        // Seconds a round lasts, from the game's settings.
        protected abstract float roundTime { get; }

        // Whether the game's gateway offers to continue when the time is up.
        protected abstract bool haveOffer { get; }

        // Clears what the last round left on the board.
        protected abstract void ResetRound();

        // The clock moved: deltaTime is 0 for the plain tick of the timer.
        protected virtual void OnTimeLeftChange(float deltaTime, bool isTimer)
        {
        }

        // Whether the round may end now that the clock is at zero (e.g. a last shot still in the air).
        protected virtual bool CanFinish()
        {
            return true;
        }

        /// <summary>
        /// Stops any countdown and clears the board, then returns to Idle without a result.
        /// </summary>
        public void ClearScreen()
        {
            StopCountdown();
            ResetRound();
            SetState(MiniGameState.Idle);
        }

        /// <summary>
        /// Ignored outside ContinueOffer. Accepting adds a whole round's time and resumes play.
        /// </summary>
        public void OfferResponse(bool isAccepted)
        {
            if (_gameState != MiniGameState.ContinueOffer)
            {
                return;
            }
            if (isAccepted)
            {
                AddTime(roundTime);
                SetState(MiniGameState.Playing);
            }
            else
            {
                Finish();
            }
        }

        /// <summary>
        /// Play freezes through Time.timeScale; the clock uses the scaled Time.deltaTime, so it
        /// stops too.
        /// </summary>
        public void PauseGame()
        {
            if (_gameState == MiniGameState.Playing)
            {
                Time.timeScale = 0f;
                SetState(MiniGameState.Paused);
            }
        }

        /// <summary>
        /// Order: the board is reset and the full time shown before Ready, so the label reads the
        /// round's length during the countdown.
        /// </summary>
        public void PlayGame()
        {
            StopCountdown();
            Time.timeScale = 1f;
            ResetRound();
            score = 0;
            timeLeft = roundTime;
            OnTimeLeftChange(0f, true);
            SetState(MiniGameState.Ready);
            _countdown = StartCoroutine(CountdownRoutine());
        }

        public void ResumeGame()
        {
            if (_gameState == MiniGameState.Paused)
            {
                Time.timeScale = 1f;
                SetState(MiniGameState.Playing);
            }
        }

        /// <summary>
        /// With showResult, a round not yet Ended is finished and scored. Otherwise the game jumps
        /// to Ended without a result.
        /// </summary>
        public void StopGame(bool showResult)
        {
            StopCountdown();
            Time.timeScale = 1f;
            if (showResult && _gameState != MiniGameState.Ended)
            {
                Finish();
            }
            else
            {
                SetState(MiniGameState.Ended);
            }
        }

        protected void AddTime(float deltaTime)
        {
            timeLeft += deltaTime;
            OnTimeLeftChange(deltaTime, false);
        }

        /// <summary>
        /// Listeners see GameOver, then the result, then Ended, in that order.
        /// </summary>
        protected void Finish()
        {
            Time.timeScale = 1f;
            SetState(MiniGameState.GameOver);
            if (GameResult != null)
            {
                GameResult(new RoundScore(score));
            }
            SetState(MiniGameState.Ended);
        }

        /// <summary>
        /// While Playing at zero, TimeUp is retried every frame until CanFinish allows it.
        /// </summary>
        protected virtual void Update()
        {
            if (_gameState != MiniGameState.Playing || timeLeft <= 0f)
            {
                if (_gameState == MiniGameState.Playing && CanFinish())
                {
                    TimeUp();
                }
                return;
            }

            // Clamped at 0, so timeLeft never goes negative.
            timeLeft = Mathf.Max(0f, timeLeft - Time.deltaTime);
            OnTimeLeftChange(0f, true);
        }

        /// <summary>
        /// Fires 3, 2, 1 one second apart, then 0, and only then starts play.
        /// </summary>
        private IEnumerator CountdownRoutine()
        {
            for (int i = CountdownSeconds; i > 0; --i)
            {
                if (Countdown != null)
                {
                    Countdown(i);
                }
                yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(1f));
            }
            if (Countdown != null)
            {
                Countdown(0);
            }
            _countdown = null;
            SetState(MiniGameState.Playing);
        }

        private void SetState(MiniGameState state)
        {
            _gameState = state;
            if (GameStateChange != null)
            {
                GameStateChange(state);
            }
        }

        private void StopCountdown()
        {
            if (_countdown != null)
            {
                StopCoroutine(_countdown);
                _countdown = null;
            }
        }

        /// <summary>
        /// With an offer the game waits in ContinueOffer for OfferResponse; without one it finishes
        /// at once.
        /// </summary>
        private void TimeUp()
        {
            if (haveOffer)
            {
                SetState(MiniGameState.ContinueOffer);
            }
            else
            {
                Finish();
            }
        }
    }
}
