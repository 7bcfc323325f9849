/*
 * Holds one command for the farm player: a target position, the object that issued it, a flag that
 * stops it from being queued, a delay after completion, and a callback that returns the next
 * callback. Both constructors keep callback non-null, so it can be invoked without a check.
 */
using UnityEngine;

public class FarmCommand
{
    /// <summary>
    /// The delegate returns its own type, so each callback hands back the callback to run next.
    /// </summary>
    public delegate FarmCallback FarmCallback();
    public FarmCallback callback;

    public Vector3 target;
    public GameObject callerGameObject;
    public bool unqueueable;
    public float delayAfterDone;

    public FarmCommand(Vector3 target, FarmCallback callback, GameObject callerGameObject, float delayAfterDone = 0f)
    {
        this.target = target;
        this.callerGameObject = callerGameObject;
        this.callback = callback;

        // ugly hateful hara kiri
        if (this.callback == null)
        {
            this.callback = (() => null);
        }

        this.delayAfterDone = delayAfterDone;
    }

    public FarmCommand(Vector3 target, GameObject callerGameObject )
    {
        this.target = target;

        // ugly hateful hara kiri
        callback = (() => null);

        this.callerGameObject = callerGameObject;
    }

	public static FarmCallback CreateFarmCallback (System.Func<bool> isActionPossiblePredicate, System.Action actionBody)
	{
		// Declared before assignment so the lambda can capture and return itself; if the predicate
		// fails, the action is skipped and every command on the player controller is stopped and
		// cleared.
		FarmCallback createdCallback = null;
		createdCallback = (() =>
			{
				if (isActionPossiblePredicate.Invoke())
				{
					actionBody();
					return createdCallback;
				}
				FarmPlayerController.Instance.StopAndClearAllCommands();
				return createdCallback;
			}
		);
		return createdCallback;
	}
}
