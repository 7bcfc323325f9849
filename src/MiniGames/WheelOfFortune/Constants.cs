/*
 * Holds the wheel's PlayerPrefs key names, scene references and tuning values (minimum full turns,
 * pin count, seconds per turn, anchor and base angles). The controller fetches it from its own
 * GameObject and the wheel reads geometry and timing from it.
 */
using UnityEngine;

namespace MiniGames.WheelOfFortune {
	public class Constants : MonoBehaviour {
		public const string prefCanSpin = "WheelOfFortune_CanSpin";
		public const string prefGivenFreeSpin = "WheelOfFortune_GivenFreeSpin";
		public const string prefHaveHardSpin = "WheelOfFortune_HaveHardSpin";
		private const string PrefPrefix = "WheelOfFortune_";

		public GameObject pieceContainer;
		public GameObject pinLight;

		internal int minSpin = 1;
		internal int pinCount = 36;
		internal float rotationTime = 1.75f;
		public WheelOfFortune wheel;
		public GameObject wheelPiece;

		internal float anchorDegree;

		internal float baseDegree;
	}
}
