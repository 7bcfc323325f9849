/*
 * Countdown label that shows the time left with two decimals. Below five seconds it turns red and
 * bounces once per whole second, and at five or more it gets its first colour back.
 */
using UnityEngine;

namespace Evlevo.MiniGames{
	public class BasketTimeLeftUI : TimeLeftUI{
		UILabel timeLeftText;
		UITweener anim;
		Color initialColor;

		bool isBouncing;
		int lastBounce;

		void Start(){
			base.Init();
			timeLeftText = GetComponent<UILabel>();
			initialColor = timeLeftText.color;

			isBouncing = false;
			lastBounce = -1;
			anim = GetComponent<UITweener>();
			anim.SetOnFinished(() => isBouncing = false);
		}

		protected override void OnTimeLeftChange(float time, float deltaTime, bool isTimer){
			timeLeftText.text = time.ToString("F2");
			
			if(time < 5){
				timeLeftText.color = Color.red;

				// At 4.7 seconds the floor is 4, so the label bounces once and then waits for 3.
				// isBouncing, cleared by the tween's finish callback, stops a restart in the
				// middle of a bounce.
				if(lastBounce != Mathf.FloorToInt(time) && anim != null && !isBouncing){
					lastBounce = Mathf.FloorToInt(time);
					anim.ResetToBeginning();
					anim.PlayForward();
					isBouncing = true;
				}
			}
			else{
				lastBounce = -1;
				timeLeftText.color = initialColor;
			}
		}
	}
}
