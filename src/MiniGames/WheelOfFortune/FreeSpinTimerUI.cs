/*
 * Base for countdown displays. Init subscribes TimeChanged to the controller's NextFreeSpin event,
 * which delivers a time string every second, and DeInit unsubscribes while the controller still
 * exists.
 */
using FluxCore;
using UnityEngine;

namespace MiniGames.WheelOfFortune {
	public abstract class FreeSpinTimerUI : MonoBehaviour {
		protected void DeInit() {
			if (WheelOfFortuneController.Instance != null)
				WheelOfFortuneController.Instance.NextFreeSpin -= TimeChanged;
		}

		protected void Init() {
			WheelOfFortuneController.Instance.NextFreeSpin += TimeChanged;
		}

		protected abstract void TimeChanged(string nextFreeSpin);
	}
}
