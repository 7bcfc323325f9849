/*
 * Spawns pooled floating-text effects when the basketball manager reports score and time changes,
 * and manages a last-shot warning. Start reaches the manager through BasketGateway.Instance, so
 * the gateway's Awake must already have run. Start then subscribes to both events and creates a
 * one-object pool for each effect prefab. OnTimeChange can raise the warning when the countdown
 * reaches zero, and Update plays it back out once the active ball is gone or in the hole.
 */
using UnityEngine;
using MiniGames;
using BasketBallManager = MiniGames.BasketBall.GameManager;

namespace Evlevo.MiniGames{
	using global::MiniGames.BasketBall;
	public class BasketScoreEffectUI : MonoBehaviour {
		public GameObject scoreContainer;
		public GameObject timeContainer;
		public GameObject effectContainer;
		public GameObject scoreEffect;
		public GameObject timeEffect;
		public GameObject flawlessEffect;
		public GameObject missEffect;
		public GameObject lastShotEffect;

		/// <summary>
		/// Warning now on screen. Null means none, which also stops OnTimeChange from spawning a
		/// second one.
		/// </summary>
		BasketTextFxUI lastShowWarning = null;

		BasketBallManager manager;

		void Start(){
			manager = Evlevo.MiniGames.BasketGateway.Instance.miniGameManager as BasketBallManager;
			manager.ScoreChange += OnScoreChange;
			manager.TimeLeftChange += OnTimeChange;

			ObjectPool.CreatePool(scoreEffect, 1);
			ObjectPool.CreatePool(timeEffect, 1);
			ObjectPool.CreatePool(flawlessEffect, 1);
			ObjectPool.CreatePool(missEffect, 1);
			ObjectPool.CreatePool(lastShotEffect, 1);
		}

		void Update(){
			if(lastShowWarning != null)
				if(manager.activeBall == null || manager.activeBall.state == BallState.InHole){
					lastShowWarning.PlayReverse();
					lastShowWarning = null;		
				}
		}

		protected void OnTimeChange(float time, float deltaTime, bool isTimer){
			// The warning appears once, on the timer tick that reaches exactly zero during play,
			// and only while the active ball is in the air or on the ground.
			if(isTimer && time == 0 && BasketGateway.Instance.miniGameManager.gameState == MiniGameState.Playing
				&& manager.activeBall != null && lastShowWarning == null){
				if(manager.activeBall.state == BallState.InAir || manager.activeBall.state == BallState.OnGround){
					lastShowWarning = ObjectPool.Spawn(lastShotEffect, effectContainer.transform, Vector3.zero).GetComponent<BasketTextFxUI>();
					lastShowWarning.transform.localScale = Vector3.one;
				}
			}

			// Only non-timer changes with a nonzero delta get a floating time effect. A delta of
			// 2.6 rounds to 3, which the sign format prints as +3; -2 prints as -2.
			if(isTimer || deltaTime == 0)
				return;
			
			var obj = ObjectPool.Spawn(timeEffect, timeContainer.transform, Vector3.zero);
			obj.transform.localScale = Vector3.one;
			obj.GetComponent<BasketTextFxUI>().UpdateText("DeltaTime", Mathf.RoundToInt(deltaTime).ToString("+#;-#;0"), "Time", time.ToString("F2"));
		}

		protected void OnScoreChange(int oldScore, int score, ScoreType type){
			// None produces no effect. Miss spawns in the effect container, and every other type
			// spawns in the score container, with Flawless adding one more effect. Both the delta
			// and the new total carry a sign, so a change from 10 to 13 shows +3 and +13.
			if(type == ScoreType.None)
				return;

			if(type == ScoreType.Miss){
				var missObj = ObjectPool.Spawn(missEffect, effectContainer.transform, Vector3.zero);
				missObj.transform.localScale = Vector3.one;
				missObj.GetComponent<BasketTextFxUI>().UpdateText("DeltaScore", (score - oldScore).ToString("+#;-#;0"), "Score", score.ToString("+#;-#;0"));
			}
			else{
				var scoreObj = ObjectPool.Spawn(scoreEffect, scoreContainer.transform, Vector3.zero);
				scoreObj.transform.localScale = Vector3.one;
				scoreObj.GetComponent<BasketTextFxUI>().UpdateText("DeltaScore", (score - oldScore).ToString("+#;-#;0"), "Score", score.ToString("+#;-#;0"));

				if(type == ScoreType.Flawless){
					var flawlessObj = ObjectPool.Spawn(flawlessEffect, effectContainer.transform, Vector3.zero);
					flawlessObj.transform.localScale = Vector3.one;
				}
			}
		}
	}
}
