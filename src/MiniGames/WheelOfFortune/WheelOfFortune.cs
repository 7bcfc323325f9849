/*
 * Builds and animates the spinning wheel from the active settings. CreateWheel lays out one piece
 * per reward and a ring of pin lights, starts a chase-light coroutine, and runs again when the
 * gateway reports a settings change. While the wheel is dragged, MouseDeltaDeg turns touch
 * movement into a speed-capped rotation delta, and AnchorRotation tilts the pointer as pins pass.
 * For a spin, the controller calls StartRotation, which configures the attached TweenRotation so
 * the chosen reward stops under the anchor. Input and tween callbacks are forwarded as named
 * events to a PlayMakerFSM on this object or a parent.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.xml;
using UnityEngine;

namespace MiniGames.WheelOfFortune {
	public class WheelOfFortune : MonoBehaviour {
		/// <summary>
		/// Direction used for the anchor tilt; AnchorRotation resyncs it with rotationCcw only
		/// under the condition it checks.
		/// </summary>
		private bool anchorIsCcw;

		/// <summary>
		/// Position within the current pin gap on the previous AnchorRotation call, used to see
		/// which way it is moving.
		/// </summary>
		private float anchorPrevRotationFactor;

		public GameObject selectedReward;

		/// <summary>
		/// Last touch angle, plus a ring buffer of the last five drag deltas (allocated in Start)
		/// that is averaged to cap drag speed.
		/// </summary>
		private float lastMouseDeg;
		private float[] lastMouseDeltaDeg;
		private int lastMouseDeltaDegIndex;

		private Coroutine lightCoroutine;
		private TweenRotation minRotateTween;
		private int rewardCount;

		/// <summary>
		/// Last drag direction: true when the touch angle grew, which is counterclockwise on
		/// screen. It also sets which way the spin tween turns.
		/// </summary>
		private bool rotationCcw = true;
		private UISprite[] _lights;


		#region MonoBehavior
		private void OnDestroy() {
			if (WheelOfFortuneController.Instance != null)
				WheelOfFortuneController.gateway.SettingChange -= OnSettingChange;
		}

		private void Start() {
			lastMouseDeltaDeg = new float[5];
			lastMouseDeltaDegIndex = 0;
			minRotateTween = transform.GetComponent<TweenRotation>();

			CreateWheel();
			WheelOfFortuneController.gateway.SettingChange += OnSettingChange;
		}

		/// <summary>
		/// Removes every piece and light under the container and stops the running chase coroutine
		/// before rebuilding, so only the new coroutine animates the new light array.
		/// </summary>
		private void OnSettingChange() {
			foreach (Transform child in WheelOfFortuneController.constants.pieceContainer.transform)
				Destroy(child.gameObject);
			StopCoroutine(lightCoroutine);

			CreateWheel();
		}
		#endregion


		#region FSM_Handlers
		/// <summary>
		/// These send UI callbacks as named events to the first PlayMakerFSM found on this object
		/// or a parent.
		/// </summary>
		public void FSMMouseDown() {
			GetComponentInParent<PlayMakerFSM>().SendEvent("Mouse Down");
		}

		public void FSMMouseUp() {
			GetComponentInParent<PlayMakerFSM>().SendEvent("Mouse Up");
		}

		public void FSMRewardClicked() {
			GetComponentInParent<PlayMakerFSM>().SendEvent("Reward Clicked");
		}

		public void TweenRotateCompleted() {
			GetComponentInParent<PlayMakerFSM>().SendEvent("Tween Completed");
		}
		#endregion


		#region Functions
		/// <summary>
		///   Rotates the wheel so that the selected reward will be in the anchor.
		/// </summary>
		/// <param name="selected">0-numbered selected reward index.</param>
		/// <returns>Rotation in degrees.</returns>
		private float CalculateRotation(int selected) {
			// Every spin makes at least minSpin full turns before the extra offset that lands the
			// reward.
			var spinRotation = WheelOfFortuneController.constants.minSpin * 360f;

			var rewardDeltaRotation = 360f / rewardCount;

			// rot degree between selected reward and the position which to rotate the wheel so that the selected piece comes under the anchor
			var rotToSelectedReward = (360f - (selected * rewardDeltaRotation) +
			                           (WheelOfFortuneController.constants.anchorDegree -
			                            WheelOfFortuneController.constants.baseDegree))%360;

			// move rotToSelectedReward to the coordinat system of this.transform.rotation
			var a = Mod(rotToSelectedReward - transform.localEulerAngles.z, 360);

			// Worked example with minSpin 1, 8 rewards, equal anchor and base degrees, selected 2
			// and current z 30. The step is 45 and rotToSelectedReward is 270, so a = 240. A
			// counterclockwise spin is 360 + 240 = 600 degrees and a clockwise one is 360 + 120 =
			// 480; both end at 270 modulo 360.
			if (rotationCcw) {
				spinRotation += a;
			}
			else {
				spinRotation += (360f - a);
			}

			// The target is relative to the current angle, so the tween can pass 360 instead of
			// taking the shortest path.
			minRotateTween.from = transform.localEulerAngles;
			if (rotationCcw) {
				minRotateTween.to = transform.localEulerAngles + new Vector3(0, 0, spinRotation);
			}
			else {
				minRotateTween.to = transform.localEulerAngles - new Vector3(0, 0, spinRotation);
			}
			// Duration scales with distance: 600 degrees at rotationTime 1.75 gives 600 / 360 *
			// 1.75 * 2 ≈ 5.83 seconds.
			minRotateTween.duration = (spinRotation/360f)*WheelOfFortuneController.constants.rotationTime*2f;

			return spinRotation;
		}

		/// <summary>
		///   Gets the index of current selected reward.
		/// </summary>
		/// <returns></returns>
		private int GetCurrentReward() {
			var rewardDeltaRotation = 360f / rewardCount;

			// move transform.position to this.transform coordinat system
			var rotationNgui = Mod(transform.localEulerAngles.z - WheelOfFortuneController.constants.anchorDegree, 360);

			// Example with 8 rewards, anchorDegree 0 and z 100: rotationNgui is 100, floor(100 /
			// 45 + 1) = 3, so the index is (8 - 3) % 8 = 5. At z 0 the index is 7.
			return (rewardCount - ((int) Mathf.Floor(rotationNgui/rewardDeltaRotation + 1)))%rewardCount;
		}

		/// <summary>
		/// Angle of the first touch around the wheel's screen position, in [0, 360) and
		/// counterclockwise from screen right. With no touch the vector is zero and the result is
		/// 0.
		/// </summary>
		private float GetMouseDeg() {
			var wheelScreenPos = Util.GetNguiCamera().WorldToScreenPoint(transform.position);
			Vector2 wheelScreenPos2D = new Vector2(wheelScreenPos.x, wheelScreenPos.y);
			var res = Vector2.zero;
			if (InputHelper.TouchCount > 0)
			{
				res = InputHelper.GetTouch(0).position - wheelScreenPos2D;
			}
			var deg = Mathf.Atan2(res.y, res.x)*Mathf.Rad2Deg;
			if (deg < 0) deg += 360;
			return deg;
		}

		/// <summary>
		/// Lights whose index is a multiple of three are switched off once and skipped afterwards.
		/// The rest copy a two-on, one-off pattern that shifts by one index per step, which makes a
		/// moving chase.
		/// </summary>
		private IEnumerator LightEffects() {
			var indexShift = 0;

			bool[] states = new bool[_lights.Length];
			for (int i = 0; i < states.Length; i++) {
				states[i] = (i % 3 != 0);
				_lights[i].gameObject.SetActive(i % 3 != 0);
			}

			while (true)
			{
				// The loop never ends by itself; it stops only when OnSettingChange stops it or
				// the object goes away.
				yield return new WaitForFrame(4);

				for (var i = 0; i < _lights.Length; i++)
				{
					if (i % 3 == 0)
						continue;

					_lights[i].gameObject.SetActive(states[(i + indexShift) % states.Length]);
				}

				indexShift = (indexShift + 1)%states.Length;
			}
		}

		/// <summary>
		/// The returned tilt moves linearly across one pin gap. With 36 pins the gap is 10 degrees,
		/// so a factor of 5 gives -17.5 when counterclockwise and 17.5 when clockwise.
		/// </summary>
		public float AnchorRotation() {
			var pieceDegree = 360f/WheelOfFortuneController.constants.pinCount; // get pin count from other class
			var rotationFactor = Mod(transform.localEulerAngles.z, pieceDegree); // ultraLocal rotationFactor

			// anchorIsCcw takes the drag direction only when the factor moved up while
			// counterclockwise, or down while clockwise; wrap-arounds at a pin boundary count as
			// well. Otherwise the previous direction is kept.
			if (anchorIsCcw && (anchorPrevRotationFactor < rotationFactor) ||
			    !anchorIsCcw && (anchorPrevRotationFactor > rotationFactor)) {
				anchorIsCcw = rotationCcw;
			}

			var rotation = anchorIsCcw
				? Mathf.Lerp(0, -35, rotationFactor/pieceDegree)
				: Mathf.Lerp(35, 0, rotationFactor/pieceDegree);

			anchorPrevRotationFactor = rotationFactor;

			return rotation;
		}

		/// <summary>
		///   Gets the mouse delta in degrees.
		///   Also calculates the means of last 5 calls, and calculates rotation for the wheel piece to not lag very much.
		/// </summary>
		/// <returns></returns>
		public float MouseDeltaDeg() {
			var mouseDeg = GetMouseDeg();
			var deltaDeg = mouseDeg - lastMouseDeg;
			lastMouseDeg = mouseDeg;

			// Unwraps a jump across 0/360: going from 350 to 5 gives a raw delta of -345, which
			// becomes +15.
			if(deltaDeg > 180) { // this means +355 is to be replaced with +350 - coz rotation delta between 179 and -179. and this also means CW rotation
				deltaDeg -= 360;
			} else if (deltaDeg < -180) { // and all this means counter cw
				deltaDeg += 360;
			}

			// A zero delta keeps the previous direction.
			if (deltaDeg != 0) {
				rotationCcw = deltaDeg > 0;
			}

			lastMouseDeltaDeg[lastMouseDeltaDegIndex] = deltaDeg;
			lastMouseDeltaDegIndex = (lastMouseDeltaDegIndex + 1)%lastMouseDeltaDeg.Length;
			// If the five-delta average implies a full turn faster than rotationTime, the delta is
			// replaced by the capped per-frame step with the same sign. For example, an average of
			// 10 at deltaTime 0.016 gives 0.576 s, under 1.75 s, so the delta becomes ±360 * 0.016
			// / 1.75 ≈ 3.29. An average of zero gives an infinite time and no cap.
			var deltaDegMin = Mathf.Abs(lastMouseDeltaDeg.Average());
			var minRotateTime = (360/deltaDegMin)*Time.deltaTime;
			if (minRotateTime < WheelOfFortuneController.constants.rotationTime && deltaDeg != 0)
				deltaDeg = 360*(Time.deltaTime/WheelOfFortuneController.constants.rotationTime)*(deltaDeg/Mathf.Abs(deltaDeg));
			return deltaDeg;
		}

		public void StartRotation(int rewardIndex, string rewardAtlasName, string rewardSpriteName) {
			// CalculateRotation sets the tween's from, to and duration as a side effect. The
			// reward sprite is shown in selectedReward, and then the tween restarts from its
			// beginning.
			var spinRotation = CalculateRotation(rewardIndex);
			AtlasManager.Instance.SetSprite(selectedReward.GetComponent<UISprite>(), new SpritePath(rewardAtlasName, rewardSpriteName));

			minRotateTween.ResetToBeginning();
			minRotateTween.PlayForward();
		}
		#endregion


		#region Create
		private void CreateWheel() {
			var centerPiece = transform.Find("Center").gameObject.GetComponent<UISprite>();
			var p = WheelOfFortuneController.settings.GetBackgroundPart("Center");
			AtlasManager.Instance.SetSprite(centerPiece, new SpritePath(p.atlasName, p.spriteName));

			// This count is also the divisor that CalculateRotation and GetCurrentReward use for
			// the angle per reward.
			rewardCount = WheelOfFortuneController.settings.active.spinRewards.Count;

			float pieceDegree = 360f / rewardCount;
			for (int i = 0; i < rewardCount; i++) {
				CreateWheelPiece(i, Vector3.forward * (WheelOfFortuneController.constants.baseDegree - 90 + i * pieceDegree));
			}

			// One light per pin, placed on the radius given by the piece prefab's Outer child.
			_lights = new UISprite[WheelOfFortuneController.constants.pinCount];
			var lightRadius = WheelOfFortuneController.constants.wheelPiece.transform.FindChild("Outer").transform.localPosition.y;

			float lightDegree = 360f / _lights.Length;
			float lightAngle;
			float lightShift = pieceDegree / 2;
			for (int i = 0; i < _lights.Length; i++) {
				GameObject g = NGUITools.AddChild(
					WheelOfFortuneController.constants.pieceContainer.gameObject,
					WheelOfFortuneController.constants.pinLight
					);

				g.transform.SetLocalPositionY(lightRadius);

				// Lights are shifted back by half a reward piece. With baseDegree 0 and 8 rewards,
				// light 0 sits at -90 - 22.5 = -112.5 degrees, and each sprite is then turned by
				// its angle minus 90.
				lightAngle = (WheelOfFortuneController.constants.baseDegree - 90) + i * lightDegree - lightShift;
				g.transform.localPosition = new Vector3(lightRadius * Mathf.Cos(lightAngle * Mathf.Deg2Rad), lightRadius * Mathf.Sin(lightAngle * Mathf.Deg2Rad), 0);
				g.transform.Rotate(Vector3.forward * (lightAngle - 90));

				_lights[i] = g.GetComponent<UISprite>();
				_lights[i].color = Color.yellow;
			}

			lightCoroutine = StartCoroutine(LightEffects());
		}

		/// <summary>
		/// Dresses the Inner, Effect, Outer and Reward sprites from the active background set and
		/// reward entry. The inner sprite takes the piece color at the same index, so the
		/// background set needs at least rewardCount colors.
		/// </summary>
		private void CreateWheelPiece(int index, Vector3 rotation) {
			GameObject g = NGUITools.AddChild(WheelOfFortuneController.constants.pieceContainer, WheelOfFortuneController.constants.wheelPiece);
			g.SetActive(true);
			g.transform.Rotate(rotation);

			var innerPiece = g.GetComponent<UISprite>();
			var p = WheelOfFortuneController.settings.GetBackgroundPart("Inner");
			AtlasManager.Instance.SetSprite(innerPiece, new SpritePath(p.atlasName, p.spriteName));
			innerPiece.color = WheelOfFortuneController.settings.GetPieceColor(index);

			var effectPiece = g.transform.FindChild("Effect").GetComponent<UISprite>();
			var p2 = WheelOfFortuneController.settings.GetBackgroundPart("InnerMask");
			AtlasManager.Instance.SetSprite(effectPiece, new SpritePath(p2.atlasName, p2.spriteName));

			var outerPiece = g.transform.FindChild("Outer").GetComponent<UISprite>();
			var p3 = WheelOfFortuneController.settings.GetBackgroundPart("Outer");
			AtlasManager.Instance.SetSprite(outerPiece, new SpritePath(p3.atlasName, p3.spriteName));

			var reward = g.transform.FindChild("Reward").GetComponent<UISprite>();
			AtlasManager.Instance.SetSprite(reward, new SpritePath(
				WheelOfFortuneController.settings.active.spinRewards[index].atlasName,
				WheelOfFortuneController.settings.active.spinRewards[index].spriteName
				));
		}

		/// <summary>
		/// Non-negative remainder for positive m: Mod(-30, 360) = 330, where % alone gives -30.
		/// </summary>
		private float Mod(float x, float m) {
			return ((x%m) + m)%m;
		}
		#endregion
	}
}
