using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Turns the screen (mini-games play in their own orientation) and calls back once the UI root has been laid out
/// in the new orientation.
/// </summary>
public static class UIRootExtensions
{
    public static void ChangeOrientation(this UIRoot root, ScreenOrientation orientation, Action onChanged = null)
    {
        if (Screen.orientation == orientation || root == null || !root.gameObject.activeInHierarchy)
        {
            Screen.orientation = orientation;
            if (onChanged != null)
            {
                onChanged();
            }
            return;
        }

        root.StartCoroutine(ChangeOrientationRoutine(orientation, onChanged));
    }

    private static IEnumerator ChangeOrientationRoutine(ScreenOrientation orientation, Action onChanged)
    {
        Screen.orientation = orientation;
        // the screen turns and the anchors follow it within the frames after the change
        yield return new WaitForEndOfFrame();
        yield return null;
        if (onChanged != null)
        {
            onChanged();
        }
    }
}
