using System;
using System.Collections;
using System.Collections.Generic;
using FluxCore;
using UnityEngine;

namespace com.calnero.utils
{
    /// <summary>
    /// Compares the running version of the game with the version that last saved the player's data on this device.
    /// Data saved by a newer version can't be read by this one: the player must update (ForceUpdateCallback) and the
    /// check never completes. Data saved by an older version is upgraded by the patches newer than it, one at a time
    /// in version order; the saved version moves on after each, so a patch runs once. A patch that ends without success
    /// stops the upgrade there, to be tried again on the next start.
    /// </summary>
    public class VersionUpdater : MonoBehaviour
    {
        private const string SavedVersionKey = "SavedApplicationVersion";
        private const string AndroidStoreUrl = "market://details?id=com.calnero.pockieland";
        private const string IosStoreUrl = "itms-apps://itunes.apple.com/app/pockieland";

        public Action ForceUpdateCallback;

        public bool IsVersionCheckComplete { get; private set; }

        public static void RedirectToStore()
        {
            // Every platform other than iPhone, the editor included, goes to the Android store.
            Application.OpenURL(Application.platform == RuntimePlatform.IPhonePlayer ? IosStoreUrl : AndroidStoreUrl);
        }

        public void StartVersionControl(string applicationVersion, List<VersionPatchBase> patches)
        {
            // Set true only when the check completes. The force-update path leaves it false.
            IsVersionCheckComplete = false;
            StartCoroutine(VersionControlRoutine(new Version(applicationVersion), patches));
        }

        private IEnumerator VersionControlRoutine(Version applicationVersion, List<VersionPatchBase> patches)
        {
            // The empty default marks a first install.
            string savedText = PlayerPrefs.GetString(SavedVersionKey, string.Empty);

            if (string.IsNullOrEmpty(savedText))
            {
                // A first install: there is no older data to upgrade.
                SaveVersion(applicationVersion);
                IsVersionCheckComplete = true;
                yield break;
            }

            // Saved text that Version can't parse throws here, ending the routine with the check
            // incomplete.
            Version savedVersion = new Version(savedText);

            if (savedVersion > applicationVersion)
            {
                SingletonComponent<LogManager>.Instance.logWarning(FluxUtils.stringArrayToString("Data saved by version ", savedText, " is newer than ", applicationVersion.ToString()), LogPriority.Status, "VersionUpdater", "VersionControlRoutine");
                if (ForceUpdateCallback != null)
                {
                    ForceUpdateCallback();
                }
                // Left incomplete on purpose, so startup waits while the player is sent to update.
                yield break;
            }

            // With saved 1.2, running 1.4 and patches 1.2, 1.3, 1.4 and 1.5, only 1.3 and then 1.4
            // run.
            List<VersionPatchBase> pending = patches.FindAll(p => p.PatchVersion > savedVersion && p.PatchVersion <= applicationVersion);
            // List.Sort is unstable, so two patches with the same version may run in either order.
            pending.Sort((a, b) => a.PatchVersion.CompareTo(b.PatchVersion));

            foreach (VersionPatchBase patch in pending)
            {
                bool patched = false;
                SingletonComponent<LogManager>.Instance.log("Version patch " + patch.PatchVersion + " started", LogPriority.Status, "VersionUpdater", "VersionControlRoutine");
                // Waiting on StartCoroutine lets the patch finish before the next one starts.
                yield return StartCoroutine(patch.UpdateRoutine(() => patched = true));

                if (!patched)
                {
                    // The patch ended without success: the saved version stays before it, so it runs again next time.
                    SingletonComponent<LogManager>.Instance.logError("Version patch " + patch.PatchVersion + " failed", LogPriority.Critical, "VersionUpdater", "VersionControlRoutine");
                    IsVersionCheckComplete = true;
                    yield break;
                }

                // Saved after each patch, so a crash midway resumes with the next one.
                SaveVersion(patch.PatchVersion);
                SingletonComponent<LogManager>.Instance.log("Version patch " + patch.PatchVersion + " done", LogPriority.Status, "VersionUpdater", "VersionControlRoutine");
            }

            // Moves the saved version up even when no patch applied.
            SaveVersion(applicationVersion);
            IsVersionCheckComplete = true;
        }

        private static void SaveVersion(Version version)
        {
            PlayerPrefs.SetString(SavedVersionKey, version.ToString());
            // Written to disk at once, so a crash doesn't lose the saved version.
            PlayerPrefs.Save();
        }
    }
}
