using System.Collections;

using FluxCore;

using UnityEngine;
/// <summary>
/// Base class used to focus on friend popup page after clicking
/// Provides functions for common to-do
/// </summary>
public abstract class FriendPopUpFocusBase : FocusUIBase
{
    private ScrollViewDynamicDisplayer friendScrollViewDynamicDisplayer = null;
    /// <summary>
    /// Searches inactive children too, so it resolves while the popup is hidden. Throws if there is
    /// no FriendMenuLoader child.
    /// </summary>
    protected ScrollViewDynamicDisplayer FriendScrollViewDynamicDisplayer
    {
        get
        {
            if (friendScrollViewDynamicDisplayer == null)
            {
                friendScrollViewDynamicDisplayer = GetComponentInChildren<FriendMenuLoader>(true).GetComponentInChildren<ScrollViewDynamicDisplayer>(true);
            }
            return friendScrollViewDynamicDisplayer;
        }
    }

    /// <summary>
    /// Waits with no timeout until the friend list is initialized.
    /// </summary>
    protected IEnumerator WaitUntilFriendsAreLoaded()
    {
        yield return new WaitUntil(() => FriendScrollViewDynamicDisplayer.IsInitialized);
    }
}
