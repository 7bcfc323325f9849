/*
 * The children are hidden before every decision, so they appear only after an empty result is
 * confirmed. Storage additions and removals, enabling, and setting a new target all call
 * DecideSelfState. That method restarts a coroutine that checks the tracked child count over a few
 * frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ensures that the self game object is activated only during when
/// the tracked transform's direct children count is nil
/// </summary>
public class DecorationStorageEmptyHandler : BaseUI, IStorageSubscriber
{
    private GameObject[] _childrenGameObjects;
    public Transform ToTrackRootTransform { get; private set; }
    /// <summary>
    /// Built lazily from the direct children present on first access. Children added later are not
    /// managed.
    /// </summary>
    private GameObject[] ChildrenGameObjects
    {
        get
        {
            if (null == this._childrenGameObjects)
            {
                this._childrenGameObjects = new GameObject[this.transform.childCount];
                int i = 0;
                foreach (Transform child in this.transform)
                {
                    this._childrenGameObjects[i++] = child.gameObject;
                }
            }
            return this._childrenGameObjects;
        }
    }

    #region IStorageSubscriber methods

    public void CancelSubscription()
    {
        if (ManagerBase<StorageManager>.IsManagerActive())
        {
            ManagerBase<StorageManager>.Instance.RemoveDelegate(this);
        }
    }

    /// <summary>
    /// Returns this so the call can be chained after the component is obtained.
    /// </summary>
    public DecorationStorageEmptyHandler SetToTrackRootTransform(Transform toTrackRootTransform)
    {
        this.ToTrackRootTransform = toTrackRootTransform;
        DecideSelfState();
        return this;
    }

    public void StorageElementAdded(StorageElement sElement)
    {
        DecideSelfState();
    }

    public void StorageElementRemoved(StorageElement sElement)
    {
        DecideSelfState();
    }

    public void StorageElementRepaired(StorageElement sElement) { }

    public void Subscribe()
    {
        ManagerBase<StorageManager>.Instance.AddDelegate(this);
    }

    # endregion

    void DecideSelfState()
    {
        // With no target, the children are hidden and no tracking runs.
        if (this.ToTrackRootTransform == null)
        {
            this.DisableAllChildren();
            return;
        }

        // Stops an earlier check so that only the latest decision can enable the children.
        this.StopAllCoroutines();
        // Check the transform for a number of frames
        // treat the children count as nil only if it stays zero for all of them
        if (this.gameObject.activeInHierarchy)
        {
            this.StartCoroutine(this.TrackTransformForFramesToDecideState(2));
        }
    }

    #region Child deactivation utilities

    void DisableAllChildren()
    {
        this.SetStatusOfAllChildren(false);
    }

    void EnableAllChildren()
    {
        this.SetStatusOfAllChildren(true);
    }

    void OnEnable()
    {
        this.DecideSelfState();
    }
    void SetStatusOfAllChildren(bool status)
    {
        foreach (GameObject childGameObject in this.ChildrenGameObjects)
        {
            childGameObject.SetActive(status);
        }
    }

    #endregion

    // Use this for initialization
    void Start()
    {
        this.Init();
    }

    IEnumerator TrackTransformForFramesToDecideState(int frames)
    {
        this.DisableAllChildren();
        // With frames = 2, the count is checked in the starting frame and the next one. Any child
        // found ends the coroutine with the children still hidden. If both checks see zero, the
        // children are enabled on the third frame.
        while (frames-- > 0)
        {
            if (this.ToTrackRootTransform.childCount > 0)
            {
                yield break;
            }
            // Yielding a value that is not a YieldInstruction waits one frame in Unity.
            yield return true;
        }
        this.EnableAllChildren();
    }
}
