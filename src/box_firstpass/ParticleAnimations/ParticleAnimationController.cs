/*
 * Drives particle systems from animation clip events on a timer, instead of letting the Animation
 * component fire those events. Awake walks the hierarchy and registers every descendant whose
 * normalized name starts with the locator prefix as an Off entry, then attaches a loader that
 * supplies the ParticleSystem later. CacheAnimationClipEvents moves a clip's events into a
 * time-sorted list and empties the clip. PlayAnimationEvents replays that list in a coroutine,
 * passing each event's string parameter to ParticleStatusUpdated, which decodes it and switches
 * the named entry on or off. A clip must be cached before its name can be played.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FluxCore;
using UnityEngine;

public class ParticleAnimationController : MonoBehaviour
{
	/// <summary>
	/// Lowercases with the invariant culture and strips spaces, so "Particle Locator" and
	/// "particlelocator" compare equal; "LocalScale.x" becomes "localscale.x".
	/// </summary>
	public static readonly Func<string, string> NameNormalizer = delegate(string name)
	{
		return name.ToLowerInvariant().Replace(" ", string.Empty);
	};
	
	public static readonly string locatorIdentifier = NameNormalizer("ParticleLocator");
	public static readonly string locatorToWatchProperty = NameNormalizer("LocalScale.x");
	
	/// <summary>
	/// Matches the name of the ParticleStatusUpdated method below.
	/// </summary>
	public static readonly string particleStatusNotifyFunctionName = "ParticleStatusUpdated";

	/// <summary>
	/// Pairs a name with a ParticleSystem that may arrive later, plus an on/off state. The state
	/// can change before the system exists, and SetParticleSystem applies the recorded state when
	/// the system is assigned.
	/// </summary>
	public class ParticleSystemWithState
	{
		public enum ParticleSystemState
		{
			On, Off
		}

		/// <summary>
		/// Every entry starts Off; a system passed here is stopped along with its children.
		/// </summary>
		public ParticleSystemWithState(string name, ParticleSystem particleSystem = null)
		{
			Name = name;
			ParticleSystem = particleSystem;
			if (ParticleSystem != null)
			{
				ParticleSystem.Stop(true);
			}
			State = ParticleSystemState.Off;
		}
		
		public string Name { get; private set; }
		
		public ParticleSystem ParticleSystem { get; private set; }
		
		public ParticleSystemState State { get; private set; }
		
		/// <summary>
		/// Only the first non-null system is kept; a null or a second system is logged and ignored.
		/// Returns this so calls can be chained.
		/// </summary>
		public ParticleSystemWithState SetParticleSystem(ParticleSystem particleSystem)
		{
			if (particleSystem == null)
			{
				SingletonComponent<LogManager>.Instance.logError("Given particle system is null");
				return this;
			}
			
			if (ParticleSystem != null)
			{
				SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new[]
				{
					"There already exists a particle system in object: ",
					particleSystem.name,
					". Trying to assign: ",
					particleSystem.name
				}));
				return this;
			}
			
			ParticleSystem = particleSystem;
			
			// Applies the state recorded so far, so an On update that arrived while the system was
			// still loading still takes effect.
			switch (State)
			{
				case ParticleSystemState.On:
					ParticleSystem.Play(true);
					particleSystem.gameObject.SetActive(true);
					break;
				case ParticleSystemState.Off:
					ParticleSystem.Stop(true);
					particleSystem.gameObject.SetActive(false);
					break;
			}
			
			return this;
		}
		
		/// <summary>
		/// Acts only on a change: a repeated Off while Off, or On while On, does nothing. With no
		/// system assigned yet, only State changes, and SetParticleSystem applies it later.
		/// </summary>
		public void Update(AnimationParticleEventParameter animationParticleParameter)
		{
			switch(State)
			{
				case ParticleSystemState.On:
				{
					if (!animationParticleParameter.ParticleActivityStatus)
					{
						Debug.Log(animationParticleParameter.ParticleName + " -> STOP");
						if (ParticleSystem != null)
						{
							ParticleSystem.Stop(true);
							ParticleSystem.gameObject.SetActive(false);
						}
						State = ParticleSystemState.Off;
					}
					break;
				}
				case ParticleSystemState.Off:
				{
					if (animationParticleParameter.ParticleActivityStatus)
					{
						Debug.Log(animationParticleParameter.ParticleName + " -> START");
						if (ParticleSystem != null)
						{
							// The object is activated before Play so the system plays on an active
							// GameObject; when stopping, it is deactivated after Stop.
							ParticleSystem.gameObject.SetActive(true);
							ParticleSystem.Play(true);
						}
						State = ParticleSystemState.On;
					}
					break;
				}
				default:
					SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new[]
					{
						"Particle is in an unhandled state: ",
						State.ToString()
					}));
					break;
			}
		}
	}
	
	/// <summary>
	/// Keyed by clip name; each list is sorted by ascending event time for EventRoutine.
	/// </summary>
	public Dictionary<string, List<AnimationEvent>> animationEventMap = new Dictionary<string, List<AnimationEvent>>();
	
	/// <summary>
	/// Static, so it is shared by every controller and keyed by the clip asset. Because caching
	/// empties the clip's events, a second controller caching the same clip reads the events from
	/// here instead of from the now-empty clip.
	/// </summary>
	private static readonly Dictionary<AnimationClip, AnimationEvent[]> originalClipEvents = new Dictionary<AnimationClip, AnimationEvent[]>();
	
	public Dictionary<string, ParticleSystemWithState> cachedParticleSystems = new Dictionary<string, ParticleSystemWithState>();
	
	public void CacheAnimationClipEvents(AnimationClip animationClip)
	{
		if (animationClip == null)
		{
			SingletonComponent<LogManager>.Instance.logError("Given AnimationClip is null");
			return;
		}
		// A clip name can be cached only once per controller.
		if (animationEventMap.ContainsKey(animationClip.name))
		{
			SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new[]
			{
				"AnimationClip's name is already cached: ",
				animationClip.name
			}));
			return;
		}

		AnimationEvent[] clipEvents;
		if (!originalClipEvents.TryGetValue(animationClip, out clipEvents))
		{
			clipEvents = animationClip.events;
			originalClipEvents.Add(animationClip, clipEvents);
		}
		// OrderBy is a stable sort, so events with equal times keep their original relative order.
		animationEventMap.Add(animationClip.name,
		                      (new List<AnimationEvent>(clipEvents)).OrderBy(ae => ae.time).ToList());
		// Emptying the clip's events stops the Animation from firing them itself; from then on
		// only EventRoutine dispatches them.
		animationClip.events = new AnimationEvent[0];
	}

	public void CacheParticleSystemWithState(ParticleSystemWithState particleSystemWithState)
	{
		if (particleSystemWithState == null)
		{
			SingletonComponent<LogManager>.Instance.logError("Given particle system is null");
			return;
		}
		
		if (cachedParticleSystems.ContainsKey(particleSystemWithState.Name))
		{
			SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new[]
			{
				"Given particle system already exists in cache: ",
				particleSystemWithState.Name
			}));
			return;
		}
		
		cachedParticleSystems.Add(particleSystemWithState.Name, particleSystemWithState);
	}
	
	public void ParticleStatusUpdated(string serializedParticleEventParameter)
	{
		var animationParticleParameter = AnimationParticleEventParameter.DecodeToObject(serializedParticleEventParameter);
		if (animationParticleParameter == null)
		{
			SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new[]
			{
				"Decoded Particle Event Parameter is null. Input: ",
				serializedParticleEventParameter
			}));
			return;
		}
		
		if (cachedParticleSystems.ContainsKey(animationParticleParameter.ParticleName))
		{
			// The key is the raw child name used when the entry was registered, so the encoded
			// ParticleName must match it exactly.
			cachedParticleSystems[animationParticleParameter.ParticleName].Update(animationParticleParameter);
		}
		else
		{
			SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new[]
			{
				"Particle system is not cached: ",
				animationParticleParameter.ParticleName
			}));
		}
	}
	
	public void PlayAnimationEvents(string animationName)
	{
		// Cancels any running EventRoutine, so only one sequence runs at a time. This happens even
		// when the requested name turns out not to be cached.
		StopAllCoroutines();

		if (!animationEventMap.ContainsKey(animationName))
		{
			SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new[]
			{
				"Animation: ",
				animationName,
				"'s events arent cached"
			}));
			return;
		}
		
		StartCoroutine(EventRoutine(animationName));
	}
	
	void Awake()
	{
		LoadParticleSystems(transform);
	}
	
	/// <summary>
	/// Waits only the gap between consecutive event times, measured from the start of the routine.
	/// For events at 0.5, 0.5 and 1.2 it waits 0.5, then nothing, then 0.7; events at time 0 fire
	/// in the first frame.
	/// </summary>
	IEnumerator EventRoutine(string animationName)
	{
		var totalWaitedTime = 0f;
		foreach (var animationEvent in animationEventMap[animationName])
		{
			var toWaitSeconds = animationEvent.time - totalWaitedTime;
			if (toWaitSeconds > 0)
			{
				yield return new WaitForSeconds(toWaitSeconds);
			}
			totalWaitedTime = animationEvent.time;
			
			ParticleStatusUpdated(animationEvent.stringParameter);
		}
	}
	
	/// <summary>
	/// Depth-first: a child's descendants are registered before the child itself. Names are matched
	/// after normalization but cached under the raw name.
	/// </summary>
	private void LoadParticleSystems(Transform rootTransform)
	{
		foreach (Transform childTransform in rootTransform)
		{
			LoadParticleSystems(childTransform);

			if (NameNormalizer(childTransform.name).StartsWith(locatorIdentifier))
			{
				var aParticleSystemWithState = new ParticleSystemWithState(childTransform.name);

				CacheParticleSystemWithState(aParticleSystemWithState);

				// The raw name is captured so the loaded system is renamed to match its cache key
				// before being assigned to the entry.
				var toAssignParticleSystemName = childTransform.name;
				childTransform.gameObject.AddComponent<ParticleLoadFromAssetBundle>().SetAfterLoadCallback(
					delegate(ParticleSystem particleSystem)
					{
						particleSystem.name = toAssignParticleSystemName;
						aParticleSystemWithState.SetParticleSystem(particleSystem);
					}
				);
			}
		}
	}
}
