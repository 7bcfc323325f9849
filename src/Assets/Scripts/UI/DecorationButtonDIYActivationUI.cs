/*
 * Shows or hides every child object after a short delay, depending on whether the parent
 * decoration button's item is a do-it-yourself decoration; if no parent button is found, it logs a
 * critical error and leaves the children unchanged.
 */
using FluxCore;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DecorationButtonDIYActivationUI : MonoBehaviour {
    public DecorationButtonDIYActivationUI()
    {}

    IEnumerator DecideDiyVisibilityState(int framesLater) {
        // The check uses the value before decrementing, so with framesLater = 2 it yields for two
        // frames (on checks of 2 and 1) and stops at 0.
        while (framesLater-- > 0)
            yield return null;

        DecorationButtonUI decorationButtonUI = GetComponentInParent<DecorationButtonUI>();
        if (decorationButtonUI == null) {
            SingletonComponent<LogManager>.Instance.logError(
                "Couldn't find DecorationButtonUI in parent of " + this.name,
                LogPriority.Critical,
                GetType().ToString(),
                "DecideDIYVisibilityState");
            yield break;
        }

        bool shouldShowDIY = (decorationButtonUI.itemBase as Decoration).IsDoItYourselfItem;
        foreach (Transform child in gameObject.transform) {
            child.gameObject.SetActive(shouldShowDIY);
        }
    }

    void OnEnable() {
        StartCoroutine(DecideDiyVisibilityState(2));
    }
}
