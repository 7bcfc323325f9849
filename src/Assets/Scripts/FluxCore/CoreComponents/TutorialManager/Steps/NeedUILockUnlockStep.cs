/*
 * Locks the needs menu in Begin when built with true, or unlocks it in Finish when built with
 * false, so a true step and a false step can bracket other steps. IsComplete is always true.
 */
using UnityEngine;

/// <summary>
/// A non-halting step. Locks or Unlocks needs ui buttons.
/// </summary>
public class NeedUILockUnlockStep : ITutorialStep
{
    private bool _locker;

    public NeedUILockUnlockStep(bool locker)
    {
        _locker = locker;
    }

    public void Begin()
    {
        if (_locker)
        {
            NeedsMenuUIController.Instance.Lock(false);
        }
    }

    public void Finish()
    {
        if (!_locker)
        {
            NeedsMenuUIController.Instance.Unlock();
        }
    }

    public bool IsComplete()
    {
        return true;
    }

    public void Refresh()
    {

    }

    public void Reset()
    {

    }
}
