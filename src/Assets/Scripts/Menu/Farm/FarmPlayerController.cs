/*
 * Drives the farm character through a queue of FarmCommand entries, where the head of commandChain
 * is the command being carried out. DoFarmCommand adds or toggles commands and starts the head,
 * StartNextFarmCommand asks the Seeker for a path, OnPathComplete starts the movementLoop
 * coroutine, and movementLoop walks the waypoints, runs the head's callback, waits its delay, then
 * drops it and starts the next. A command whose callerGameObject is null is plain movement; other
 * commands mark their object, or for seeds the attached plot, with an OutlineGlow that is removed
 * when the command leaves the chain.
 */
using System.Collections;
using System.Collections.Generic;
using FluxCore;
using UnityEngine;
using Pathfinding;

public class FarmPlayerController : MonoBehaviour
{
	// Fields
	public static FarmPlayerController Instance;

	public DynamicAnimationController animController;

	private Seeker seeker;
	private Path path;
	private Coroutine movementLoopCoroutine;
	private Transform selfTransform;

	/// <summary>
	/// Index 0 is the active command and stays in the list through its path request, walk, callback
	/// and delay, so a non-empty list means the character is busy.
	/// </summary>
	private List<FarmCommand> commandChain = new List<FarmCommand>();
	/// <summary>
	/// A waypoint counts as reached within this many units; at speed 2 and 60 frames per second
	/// each step is about 0.033 units, so a waypoint is dropped roughly six steps before the exact
	/// point.
	/// </summary>
	private float goodEnoughDistance = 0.2f;

	public float speed = 2f;

	// Unity functions
	void Start()
	{
		if(Instance != null)
		{
			Debug.LogError("Multiple instances");
		}

		Instance = this;

		if(animController == null)
		{
			animController = gameObject.GetComponent<DynamicAnimationController>();
		}

		selfTransform = transform;
		seeker = GetComponent<Seeker>();

		animController.PlayAnimation("idle_default");
	}

	public bool IsCharacterIdle()
	{
		return commandChain.Count == 0;
	}

	public void OnDestroy()
	{
		Instance = null;
	}

	void OnDisable()
	{
		StopAndClearAllCommands();
	}

	// Helpers
	public bool IsCommandChainOverridable()
	{
		foreach(FarmCommand fc in commandChain)
		{
			if(!IsFarmCommandPlainMovement(fc))
			{
				return false;
			}
		}

		return true;
	}

	public bool IsFarmCommandPlainMovement(FarmCommand fc)
	{
		return fc.callerGameObject == null;
	}

	/// <summary>
	/// Stops the walk, strips the glows of object commands, empties the chain and resets animation
	/// and path. StopAllCoroutines also ends a movementLoop that is in its post-arrival delay,
	/// whose handle has already been set to null.
	/// </summary>
	public void StopAndClearAllCommands()
	{
		// Stop movement
		if(movementLoopCoroutine != null)
		{
			StopCoroutine(movementLoopCoroutine);
		}

		// Remove glows
		foreach (FarmCommand fc in commandChain)
		{
			if(fc.callerGameObject != null)
			{
				if(fc.callerGameObject.GetComponent<FarmEntityIngameSeed>() != null)
				{
					Util.SafetyDestroyComponent(fc.callerGameObject.GetComponent<FarmEntityIngameSeed>().AttachedPlotIngame.gameObject
						.GetComponent<OutlineGlow>());
				}
				else
				{
					Util.SafetyDestroyComponent(fc.callerGameObject.GetComponent<OutlineGlow>());
				}
			}
		}

		movementLoopCoroutine = null;
		commandChain.Clear();
		
		animController.PlayAnimation("idle_default");
		path = null;
		
		StopAllCoroutines();
	}

	public void DoFarmCommand(FarmCommand farmCommand)
	{
		if(farmCommand == null)
		{
			LogManager.Instance.logError("Given FarmCommand is null");
			return;
		}

		// A command for an object that is already queued toggles it off instead of adding it
		// twice; plain moves have a null caller, so this check is false for them.
		if(DoesGameObjectExistsInChain(farmCommand.callerGameObject))
		{
			UnqueueFromCommandChain(farmCommand.callerGameObject);
			return;
		}
		else
		{
			// Example: the chain holds only a walk to a ground point and the player taps a plot,
			// so the walk is cancelled and the plot command replaces it. If the chain already
			// holds an object command, new object commands are appended after it and a new ground
			// walk is ignored.
			if(IsCommandChainOverridable())
			{
				StopAndClearAllCommands();
			}
			else
			{
				if(IsFarmCommandPlainMovement(farmCommand))
				{
					return;
				}
			}
		}
	
		// Add to command chain
		commandChain.Add(farmCommand);
		
		// Add glow to callerobject
		if(farmCommand.callerGameObject != null)
		{
			if(farmCommand.callerGameObject.GetComponent<FarmEntityIngameSeed>() != null)
			{
				farmCommand.callerGameObject.GetComponent<FarmEntityIngameSeed>().AttachedPlotIngame.gameObject
					.AddComponent<OutlineGlow>().toColor = new Color(0.5f, 0.5f, 0.5f, 1f);
			}
			else
			{
				farmCommand.callerGameObject.AddComponent<OutlineGlow>().toColor = new Color(0.5f, 0.5f, 0.5f, 1f);
			}
		}

		if(commandChain.Count == 1)
		{
			StartNextFarmCommand();
		}
	}

	// Movement functions
	public bool DoesGameObjectExistsInChain(GameObject go)
	{
		if(go == null)
		{
			return false;
		}

		foreach(FarmCommand fc in commandChain)
		{
			if(go == fc.callerGameObject)
			{
				return true;
			}
		}

		return false;
	}

	public void UnqueueFromCommandChain(GameObject callerObject)
	{
		if(callerObject == null)
		{
			return;
		}

		for(int i = 0; i < commandChain.Count; i++)
		{
			if(commandChain[i].callerGameObject == callerObject)
			{
				// The head is flagged unqueueable once its callback has run, so a toggle during
				// its delay leaves it in place.
				if(commandChain[i].unqueueable)
				{
					break;
				}

				// Remove glow
				if(commandChain[i].callerGameObject != null)
				{
					if(commandChain[i].callerGameObject.GetComponent<FarmEntityIngameSeed>() != null)
					{
						Util.SafetyDestroyComponent(commandChain[i].callerGameObject.GetComponent<FarmEntityIngameSeed>().AttachedPlotIngame.gameObject
							.GetComponent<OutlineGlow>());
					}
					else
					{
						Util.SafetyDestroyComponent(commandChain[i].callerGameObject.GetComponent<OutlineGlow>());
					}
				}

				commandChain.RemoveAt(i);

				// Removing the head interrupts the walk and starts the new head;
				// StartNextFarmCommand only requests a path, so the idle animation below plays
				// until that path arrives.
				if(i == 0)
				{
					if(movementLoopCoroutine != null)
					{
						StopCoroutine(movementLoopCoroutine);
					}
					movementLoopCoroutine = null;

					if(commandChain.Count > 0)
					{
						StartNextFarmCommand();
					}

					animController.PlayAnimation("idle_default");
				}

				break;
			}
		}
	}

	// Helpers
	private void StartNextFarmCommand()
	{
		if(commandChain.Count == 0)
		{
			LogManager.Instance.logError("There are no command to start");
			return;
		}

		if(movementLoopCoroutine != null)
		{
			StopCoroutine(movementLoopCoroutine);
			movementLoopCoroutine = null;
		}

		// The path is computed asynchronously; OnPathComplete receives it and starts movementLoop.
		seeker.StartPath(selfTransform.position, commandChain[0].target, OnPathComplete);
	}
	
	// Coroutines/Movement
	IEnumerator movementLoop()
	{
		if(path == null)
		{
			Debug.LogError("Path is null");
			yield break;
		}

		if(commandChain.Count == 0)
		{
			Debug.LogError("Queue Case 1");
			yield break;
		}

		animController.PlayAnimation("walk_basic_right");

		while(path.vectorPath.Count > 0)
		{
			Vector3 selfPosition = selfTransform.position;
			Vector3 nextTarget = path.vectorPath[0];

			Vector3 newPosition = Vector3.MoveTowards(selfPosition, nextTarget, speed * Time.deltaTime);
			RotatePlayerToTarget(nextTarget);
			selfTransform.position = newPosition;

			if(Vector3.Distance(newPosition, nextTarget) <= goodEnoughDistance)
			{
				path.vectorPath.RemoveAt(0);
			}

			yield return null;
		}

		animController.PlayAnimation("idle_default");
		movementLoopCoroutine = null;

		if(commandChain.Count == 0)
		{
			Debug.LogError("Queue Case 2");
			yield break;
		}
		
		// Call callback
		commandChain[0].callback();

		// The callback may change the chain, so its length is checked again before the head is
		// used.
		if(commandChain.Count == 0)
		{
			Debug.LogError("Queue Case 3");
			yield break;
		}

		// From here the head can no longer be toggled off, and it stays at index 0 until
		// delayAfterDone has passed.
		commandChain[0].unqueueable = true;
		// Remove glow
		if(commandChain[0].callerGameObject != null)
		{
			if(commandChain[0].callerGameObject.GetComponent<FarmEntityIngameSeed>() != null)
			{
				Util.SafetyDestroyComponent(commandChain[0].callerGameObject.GetComponent<FarmEntityIngameSeed>().AttachedPlotIngame.gameObject
					.GetComponent<OutlineGlow>());
			}
			else
			{
				Util.SafetyDestroyComponent(commandChain[0].callerGameObject.GetComponent<OutlineGlow>());
			}
		}

		yield return new WaitForSeconds(commandChain[0].delayAfterDone);
		commandChain.RemoveAt(0);

		// Start next
		if(commandChain.Count > 0)
		{
			StartNextFarmCommand();
		}
	}

	// Movement helpers
	public void RotatePlayerToTarget(Vector3 targetPos)
    {
        Quaternion rotation = Quaternion.LookRotation(targetPos - transform.position);
        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, 0.2f);
    }

	// A* Event Reaction
	public void OnPathComplete (Path p)
	{
		// A failed path drops the head command and its glow and moves on to the next, so one
		// unreachable target does not stall the queue.
		if (!p.error)
		{
			path = p;
			movementLoopCoroutine = StartCoroutine(movementLoop());
		}
		else
		{
			Debug.LogError(p.errorLog);

			if(commandChain.Count > 0)
			{
				// Remove glow
				if(commandChain[0].callerGameObject != null)
				{
					if(commandChain[0].callerGameObject.GetComponent<FarmEntityIngameSeed>() != null)
					{
						Util.SafetyDestroyComponent(commandChain[0].callerGameObject.GetComponent<FarmEntityIngameSeed>().AttachedPlotIngame.gameObject
							.GetComponent<OutlineGlow>());
					}
					else
					{
						Util.SafetyDestroyComponent(commandChain[0].callerGameObject.GetComponent<OutlineGlow>());
					}
				}

				commandChain.RemoveAt(0);

				// Start next
				if(commandChain.Count > 0)
				{
					StartNextFarmCommand();
				}
			}
		}
	}

	void Update()
	{
	}
}
