/*
 * Links the child ScrollViewDynamicDisplayer to the sibling storage and UIGrid, then waits one
 * frame before calling Initialize, so that other Start methods from that frame have already run.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// This class is for binding DecorationButtonUI cell with ScrollViewDynamicDisplayer.
/// </summary>
public class DecorationButtonUIDynamicViewBinder : MonoBehaviour
{
    private IEnumerator Start()
    {
        var displayer = GetComponentInChildren<ScrollViewDynamicDisplayer>();
        var storage = GetComponentInChildren<InactiveGameObjectStorage>();
        var grid = GetComponentInChildren<UIGrid>();

        displayer.inactiveGameObjectStorage = storage;
        displayer.elementRoot = grid.transform;
        
        yield return null;
        
        displayer.Initialize();
    }
}
