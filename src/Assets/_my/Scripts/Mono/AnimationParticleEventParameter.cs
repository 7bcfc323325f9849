/*
 * Carries a particle on/off flag and the particle's "/"-separated path, and converts it to and
 * from one string joined by a fixed separator. ParticleName is the path's last segment; a path
 * with no slash is its own name.
 */
using UnityEngine;

public class AnimationParticleEventParameter {

	static string seperator = "[[||]]";

	public AnimationParticleEventParameter (bool particleActivityStatus, string particleFullName) {
		ParticleActivityStatus = particleActivityStatus;
		ParticleFullName = particleFullName;

		string[] split = ParticleFullName.Split(new string[] {"/"}, System.StringSplitOptions.None);
		ParticleName = split [split.Length - 1];

	}

	public bool ParticleActivityStatus {
		get;
		private set;
	}

	public string ParticleFullName {
		get;
		private set;
	}

	public string ParticleName {
		get;
		private set;
	}

	public static AnimationParticleEventParameter DecodeToObject(string encodedString) {
		// Empty pieces are dropped. A missing flag or path, or a path that itself contains the
		// separator, does not split into exactly two parts and is rejected with null.
		string[] strSep = encodedString.Split (new string[] { seperator }, System.StringSplitOptions.RemoveEmptyEntries);
		if(strSep.Length != 2) {
			Debug.LogError("Defected encoded string provided: " + encodedString);
			return null;
		}

		bool stateResult;
		// Compared in lower case, so the "True"/"False" written by bool.ToString in EncodeToString
		// parses back. For example, "True[[||]]FX/Sparks" gives status true, full name "FX/Sparks"
		// and name "Sparks".
		if (strSep[0].ToLowerInvariant() == "true") {
			stateResult = true;
		} else if(strSep[0].ToLowerInvariant() == "false") {
			stateResult = false;
		} else {
			Debug.LogError("Defected encoded string provided: " + encodedString);
			return null;
		}

		return new AnimationParticleEventParameter(stateResult, strSep[1]);
	}

	public static string EncodeToString(AnimationParticleEventParameter apep) {
		return apep.ParticleActivityStatus.ToString() + AnimationParticleEventParameter.seperator + apep.ParticleFullName;
	}
}
