/*
 * Plain data pairing a spin type with an integer value.
 */
using System;

namespace MiniGames.WheelOfFortune {
	public class Probability {
		public virtual SpinType Type { get; set; }
		public virtual int Value { get; set; }
	}
}
