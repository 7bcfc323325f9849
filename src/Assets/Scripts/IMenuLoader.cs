using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A menu that fills itself with item buttons: it filters its item list, creates a button for each shown item
/// under its item parent, and tells when all of them are loaded.
/// </summary>
public interface IMenuLoader
{
    /// <summary>
    /// Stays false until every shown item has its button.
    /// </summary>
    bool IsAllItemsLoaded { get; }

    bool CheckFilter(ItemBase item);

    GameObject CreateMenuItem(ItemBase item, Transform parent, bool usePool = false);

    List<ItemBase> GetFilteredItemList();

    GameObject GetMenuItemParentGameObject();

    void InitializeItemList();

    void OnMenuItemCreate(GameObject aMenuItem);

    void RefreshMenuItemPositions();
}
