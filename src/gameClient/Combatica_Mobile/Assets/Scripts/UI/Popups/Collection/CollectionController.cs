/*
 * Adds tab buttons, each paired with a content panel, to the collection popup. Start creates a tab
 * only for the type named "collectibleType_drop" and skips every other type.
 * AddNewTypeToCollectionPopup adds a new button to typeGrid and a new root under panels, and
 * returns them as [button, root].
 */
using UnityEngine;

public class CollectionController : MonoBehaviour {
    public GameObject CollectionContentRootTemplate;
    public GameObject panels;
    public GameObject TypeButtonTemplate;
    public UIGrid typeGrid;

    // Use this for initialization
    private void Start() {
        foreach (var aType in ManagerBase<CollectibleItemManager>.Instance.GetAllItemTypes()) {
            if (aType.Name != "collectibleType_drop") {
                continue;
            }

            var tabObj = AddNewTypeToCollectionPopup();
            tabObj[0].GetComponent<TypeButtonController>().ChangeBothVersionLabelTo(aType.Name);
            tabObj[0].GetComponent<TypeButtonController>().ChangeBothVersionImageTo(aType.Thumbnail);
        }
    }

    public GameObject[] AddNewTypeToCollectionPopup() {
        var tabObj = NGUITools.AddChild(typeGrid.gameObject, TypeButtonTemplate);
        var newRootObj = NGUITools.AddChild(panels, CollectionContentRootTemplate);
        // Linking the button to its panel is what lets this tab switch to that panel.
        tabObj.GetComponent<TabButton>().tabPanel = newRootObj;
        var res = new[] { tabObj, newRootObj };
        return res;
    }
}
