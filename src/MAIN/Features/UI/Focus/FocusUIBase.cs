using System.Collections;

using UnityEngine;

/// <summary>
/// This class focus on certain UI used in the game by visually playing animation to point at the UI
/// </summary>
public abstract class FocusUIBase : MonoBehaviour
{
    /// <summary>
    /// Focus routine coroutine is used to focus the first matching target.
    /// target: defines which target should be focused
    /// </summary>
    protected abstract IEnumerator FocusRoutine( object target = null);

    /// <summary>
    /// StopAllCoroutines ends any running focus, and every other coroutine on this behaviour, so
    /// only the latest target is followed.
    /// </summary>
    public Coroutine Focus(object target)
    {
        StopAllCoroutines();
        return StartCoroutine(FocusRoutine(target));
    }
}
