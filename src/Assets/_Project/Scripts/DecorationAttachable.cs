/*
 * Tracks which slot of a DecorationAttachContainer a dragged decoration hangs from. While
 * dragging, AttachDecoration is called with the slot under the pointer. The decoration follows the
 * pointer along x inside its current slot, detaches when it leaves that slot's box, and attaches
 * when it reaches a new one. PlaceDecoration records the slot at drop time, and AttachToLastSlot
 * returns the decoration to that recorded state. The container reference, current slot and
 * isAttached are set and cleared together.
 */
using FluxCore;
using UnityEngine;


public class DecorationAttachable : MonoBehaviour
{
    public Vector3 attachPoint;
    public GameObject currentSlot;

    public bool isAttached;

    const string LOCATOR_ATTACHABLE = "locator_attachable";
    private GameObject container;
    private GameObject lastSlot;

    /// <summary>
    /// When slot is the current slot, including when both are null, the decoration is only dragged.
    /// A different non-null slot first detaches from the old one and then attaches through the
    /// slot's parent container. A null slot while attached leaves the state unchanged. The return
    /// value is the resulting isAttached.
    /// </summary>
    public bool AttachDecoration(GameObject slot, Vector3 worldPosition)
    {
        if (currentSlot == slot)
        {
            DragDecoration(worldPosition);
        }
        else if (slot != null)
        {
            if (isAttached && currentSlot != null)
            {
                if (slot != currentSlot)
                {
                    DetachDecoration();
                }
            }

            slot.transform.parent.gameObject.GetComponent<DecorationAttachContainer>().AttachDecoration(gameObject, slot, worldPosition);
            container = slot.transform.parent.gameObject;
            currentSlot = slot;

            isAttached = true;
        }

        if (isAttached)
        {
            gameObject.GetComponent<DecorationItemController>().RemoveCollisionForAttachedDecoration(slot);
        }

        return isAttached;
    }

    /// <summary>
    /// Restores the placement recorded by PlaceDecoration. With no recorded slot, an attached
    /// decoration is released to the scene. Otherwise it is attached again at lastPosition. If that
    /// slot is still current, this only repositions it.
    /// </summary>
    public void AttachToLastSlot(Vector3 lastPosition)
    {
        if (isAttached && lastSlot == null)
        {
            container.GetComponent<DecorationAttachContainer>().DetachDecoration(gameObject);
            container = null;
            currentSlot = null;

            isAttached = false;
        }
        else if (lastSlot != null)
        {
            AttachDecoration(lastSlot, lastPosition);
        }
    }

    /// <summary>
    /// Does nothing unless a container is set and the decoration is attached. Otherwise it lets the
    /// container reparent the object and clears all three pieces of state.
    /// </summary>
    public void DetachDecoration()
    {
        if (container != null)
        {
            if (isAttached)
            {
                container.GetComponent<DecorationAttachContainer>().DetachDecoration(gameObject);
                container = null;
                currentSlot = null;

                isAttached = false;
            }
        }
    }

    /// <summary>
    /// Only x follows the pointer while the decoration stays inside its slot.
    /// </summary>
    public void DragDecoration(Vector3 worldPosition)
    {
        Vector3 temp = new Vector3(worldPosition.x, transform.position.y, transform.position.z);

        if (currentSlot != null)
        {
            // ContainsBoxCollider is given 0.7 as its threshold. Failing the test releases the
            // decoration from the slot.
            if (!currentSlot.GetComponent<BoxCollider>().ContainsBoxCollider(gameObject.GetComponent<BoxCollider>(), 0.7f))
            {
                DetachDecoration();

                // Once free, the collider centre is aligned to the pointer. For example, a pointer
                // y of 5 and a centre.y of 0.5 place the transform at 4.5.
                temp.y = worldPosition.y - gameObject.GetComponent<BoxCollider>().center.y;
            }
        }

        transform.position = temp;
    }

    /// <summary>
    /// Records the current slot at drop time, or clears the record if the decoration is free.
    /// AttachToLastSlot reads this later.
    /// </summary>
    public void PlaceDecoration()
    {
        if (isAttached)
        {
            lastSlot = currentSlot;
        }
        else
        {
            lastSlot = null;
        }
    }

    /// <summary>
    /// Searches only direct children, and takes the first child with the locator name. If none is
    /// found, attachPoint keeps its previous or inspector value.
    /// </summary>
    [ContextMenu("RefreshAttachPoint")]
    public void RefreshAttachPoint()
    {
        // Attach Point
        foreach (Transform t in transform)
        {
            if (t.name == LOCATOR_ATTACHABLE)
            {
                attachPoint = t.localPosition;
                break;
            }
        }
    }

    void Start()
    {
        RefreshAttachPoint();
    }
}
