/*
 * Holds a decoration that can carry other decorations in slots, which are child objects tagged
 * "Slot". Start collects those slots after the first frame. AttachDecoration then reparents a
 * dragged decoration under one of them, and DetachDecoration returns it to the shared decorations
 * parent at the decoration line's depth. Both parent objects are found by tag the first time they
 * are needed, unless they were assigned in the inspector.
 */
using System.Collections;
using System.Collections.Generic;
using FluxCore;
using UnityEngine;

public class DecorationAttachContainer : MonoBehaviour
{
    public GameObject decorationLine;
    public GameObject decorationsParent;

    /// <summary>
    /// Found lazily by the "DecorLine" tag and cached in the public field. The property returns
    /// null if no object carries the tag.
    /// </summary>
    public GameObject DecorationLine
    {
        get
        {
            if (decorationLine == null)
            {
                decorationLine = GameObject.FindGameObjectWithTag("DecorLine");
            }

            return decorationLine;
        }
    }

    public GameObject DecorationsParent
    {
        get
        {
            if (decorationsParent == null)
            {
                decorationsParent = GameObject.FindGameObjectWithTag("Decorations");
            }

            return decorationsParent;
        }
    }

    public void AttachDecoration(GameObject decoration, GameObject nearestSlot, Vector3 worldPosition)
    {
        if (decoration == null)
        {
            SingletonComponent<LogManager>.Instance.logError("Decoration cannot be null", LogPriority.Error, "DecorationAttachContainer", "AttachDecoration");
            return;
        }

        if (nearestSlot == null)
        {
            SingletonComponent<LogManager>.Instance.logError("NearestSlot cannot be null", LogPriority.Error, "DecorationAttachContainer", "AttachDecoration");
            return;
        }

        // Attaching does nothing until Start has filled slots, or when the slot belongs to another
        // container.
        if (slots.Count > 0 && slots.Contains(nearestSlot))
        {
            decoration.transform.parent = nearestSlot.transform;

            Vector3 attachPoint = decoration.GetComponent<DecorationAttachable>().attachPoint;

            // Hangs the decoration under the slot. It goes below the bottom of the slot collider
            // by the attach point's height. For example, a collider height of 2 and attachPoint.y
            // of 0.3 give a local y of -1.3. The world x is then set to the pointer position.
            decoration.transform.localPosition = new Vector3(0f, -(nearestSlot.GetComponent<BoxCollider>().size.y * 0.5f) - attachPoint.y, attachPoint.z);
            decoration.transform.SetPositionX(worldPosition.x);

            // The container's trigger-exit handler is called directly with the decoration's
            // collider, because it is now attached.
            gameObject.GetComponent<DecorationItemController>().OnTriggerExit(decoration.GetComponent<BoxCollider>());
        }
    }

    public void DetachDecoration(GameObject decoration)
    {
        if (decoration == null)
        {
            SingletonComponent<LogManager>.Instance.logError("Decoration cannot be null", LogPriority.Error, "DecorationAttachContainer", "DetachDecoration");
            return;
        }

        // Only decorations currently parented under a tagged slot are moved out. The decoration
        // must have a parent, because the tag is read from it.
        if (slots.Count > 0 && decoration.transform.parent.CompareTag("Slot"))
        {
            decoration.transform.parent = DecorationsParent.transform;
            // The z is reset to the decoration line so a released item sits at the same depth as
            // the others.
            decoration.transform.SetPositionZ(DecorationLine.transform.position.z);
        }
    }

    public List<GameObject> slots = new List<GameObject>();

    private IEnumerator Start()
    {
        // Slot collection waits for the end of the first frame.
        yield return new WaitForEndOfFrame();

        // The true argument includes inactive descendants. Each slot's collider is set to ignore
        // the container's own collider so they do not collide with each other.
        foreach (Transform t in gameObject.GetComponentsInChildren<Transform>(true))
        {
            if (t.CompareTag("Slot"))
            {
                slots.Add(t.gameObject);
                Physics.IgnoreCollision(gameObject.GetComponent<BoxCollider>(), t.gameObject.GetComponent<BoxCollider>());
            }
        }
    }
}
