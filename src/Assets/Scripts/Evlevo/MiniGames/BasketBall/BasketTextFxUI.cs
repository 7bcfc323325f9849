/*
 * Pooled floating-text effect. OnEnable replays every child tween forward on each spawn,
 * PlayReverse runs them backwards, and UpdateText passes key/value replacements to the label's
 * localizer.
 */
using UnityEngine;

namespace Evlevo.MiniGames{ 
	public class BasketTextFxUI : MonoBehaviour {
		public UILabel _label;

		UITweener[] anims;
		LocalizedLabelUI localizedLabel;

		void Awake(){
			localizedLabel = _label.gameObject.GetComponent<LocalizedLabelUI>();
		}

		void OnEnable(){
			// Tweeners are collected once, on the first enable, and reused on each later respawn
			// from the pool.
			if(anims == null){
			 	anims = GetComponentsInChildren<UITweener>();
			}
			PlayForward();
		}

		public void PlayForward(){
			foreach(var t in anims){
				if(t.direction == AnimationOrTween.Direction.Reverse)
					t.PlayForward();
				
				t.ResetToBeginning();
				t.PlayForward();
			}
		}

		public void PlayReverse(){
			foreach(var t in anims){
				if(t.direction == AnimationOrTween.Direction.Forward)
					t.PlayReverse();

				t.ResetToBeginning();
				t.PlayReverse();
			}
		}

		public void Pool(){
			// Recycles the object only once the label is fully transparent; otherwise the call
			// does nothing.
			if(_label.color.a <= 0)
				ObjectPool.Recycle(gameObject);
		}

		public void UpdateText(params string[] keys){
			localizedLabel.SetReplacementList(keys);
		}
	}
}
