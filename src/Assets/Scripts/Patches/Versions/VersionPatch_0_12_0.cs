/*
 * Version patch for 0.12.0 that waits until Unity's asset bundle cache is ready, clears it, logs
 * whether that worked, and then calls success to report the patch as done.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.calnero.utils;

public class VersionPatch_0_12_0 : VersionPatchBase {
    static Version version = new Version("0.12.0");
    public override Version PatchVersion {
        get { return version; }
    }

    public override IEnumerator UpdateRoutine(Action success) {
        #region Clear Cache

        // CleanCache is attempted only once Caching.ready is true.
        yield return new WaitUntil(() => Caching.ready);
        if (Caching.CleanCache()) {
            FluxCore.SingletonComponent<LogManager>.Instance.log("Old bundles cleared", FluxCore.LogPriority.DEBUG);
        } else {
            FluxCore.SingletonComponent<LogManager>.Instance.logError("Old bundles cannot cleared.", FluxCore.LogPriority.DEBUG);
        }

        #endregion

        success();
    }
}
