/*
 * Base for collection pop-up focus controllers that gives subclasses lazy, cached access to the
 * CollectionController.
 */
using com.calnero.xml;
using FluxCore;
using UnityEngine;


[RequireComponent(typeof(CollectionController))]
public abstract class CollectionPopUpBase : FocusUIBase
{
    private CollectionController collectionController;

    protected CollectionController CollectionController
    {
        get
        {
            // Unity's == null is also true for a destroyed component, so a destroyed cache
            // triggers a new lookup. The true argument includes inactive children.
            if(collectionController == null)
            {
                collectionController = GetComponentInChildren<CollectionController>(true);
            }
            return collectionController;
        }
    }
}
