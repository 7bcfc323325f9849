using System;
using System.Collections;

namespace com.calnero.utils
{
    /// <summary>
    /// An upgrade of the player's data to the shape a version of the game expects: VersionUpdater runs it once, when
    /// the saved data was written by a version older than PatchVersion. UpdateRoutine calls success when it is done.
    /// </summary>
    public abstract class VersionPatchBase
    {
        /// <summary>
        /// Compared with both the saved and the running version; only patches between them run.
        /// </summary>
        public abstract Version PatchVersion { get; }

        /// <summary>
        /// success must be called before the routine ends; otherwise the patch counts as failed.
        /// </summary>
        public abstract IEnumerator UpdateRoutine(Action success);
    }
}
