/*
 * Fills the UIGrid found among this object's children with `amount` clones of toCopy, each added
 * through NGUITools.AddChild and switched on. With normalCopy set, a coroutine switches every grid
 * child on again after 0.1 seconds and the grid is repositioned at once. Otherwise each clone is
 * named, registered with igos and left for ScrollViewDynamicDisplayer.Initialize to manage.
 */
using System.Collections;
using UnityEngine;

public class CopyGO : MonoBehaviour
{
    public int amount;

    public GameObject destination;

    public bool normalCopy;

    public InactiveGameObjectStorage igos;

    public GameObject toCopy;

    private IEnumerator ActivateIn(float sec)
    {
        yield return new WaitForSeconds(sec);
        // Acts on every direct child of the grid, not only the clones made in Start.
        foreach (Transform child in GetComponentInChildren<UIGrid>().transform)
        {
            child.gameObject.SetActive(true);
        }
    }

    private void Start()
    {
        if (normalCopy)
        {
            // This local hides the destination field, so the inspector value is never read.
            GameObject destination = GetComponentInChildren<UIGrid>().gameObject;

            for (int i = amount; i > 0; --i)
            {
                GameObject go = NGUITools.AddChild(destination, toCopy);
                go.SetActive(true);
            }

            StartCoroutine(ActivateIn(0.1f)); // Item not properly aligned (Empty slot appears in the beginning of the list) without giving some extra time for the list building. Dont delete it!

            GetComponentInChildren<UIGrid>().Reposition();
        }
        else
        {
            GameObject destination = GetComponentInChildren<UIGrid>().gameObject;

            // Counts down, so amount 3 names the clones child_3, child_2 and child_1; zero or less
            // makes none.
            for (int i = amount; i > 0; --i)
            {
                GameObject go = NGUITools.AddChild(destination, toCopy);
                go.SetActive(true);
                go.name = "child_" + i;

                igos.registerGameObject(go, false);
            }

            GetComponent<ScrollViewDynamicDisplayer>().Initialize();
        }
    }
}
