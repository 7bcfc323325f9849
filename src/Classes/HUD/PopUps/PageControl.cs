/*
 * Shows one UIPanel page at a time. Each shown page resizes the shared background through its
 * CalculateBound component, and the arrows and the "n/total" label are updated to match. Start
 * shows the first page. In cyclic mode the index wraps at both ends; otherwise it is clamped and
 * nothing changes past an end.
 */
using UnityEngine;

public class PageControl : MonoBehaviour
{
    public bool cyclicPages;
    public Vector2 offsets;
    public UIPanel[] pages;
    public UIWidget resizeableBackground;
    int index;
    [SerializeField]
    private ConditionalButtonUI leftArrow;

    [SerializeField]
    private UILabel pageIndexLabel;

    [SerializeField]
    private ConditionalButtonUI rightArrow;

    public void nextPage()
    {
        index++;
        if (cyclicPages)
        {
            // Wraps forward; with 3 pages, index 2 becomes 3 % 3 = 0.
            index %= pages.Length;
            ActivateIndex();
        }
        else
        {
            if (index >= pages.Length)
            {
                // Past the last page the index is clamped back and the page shown stays unchanged.
                index = pages.Length - 1;
            }
            else
            {
                ActivateIndex();
            }
        }
    }

    public void previousPage()
    {
        index--;
        if (cyclicPages)
        {
            if (index < 0)
            {
                // Stepping back from the first page wraps to the last.
                index = pages.Length - 1;
            }
            ActivateIndex();
        }
        else
        {
            if (index < 0)
            {
                index = 0;
            }
            else
            {
                ActivateIndex();
            }
        }
    }

    void ActivateIndex()
    {
        foreach (UIPanel page in pages)
        {
            page.gameObject.SetActive(false);
        }
        pages[index].gameObject.SetActive(true);
        // Every page needs a CalculateBound component, or this call fails.
        pages[index].GetComponent<CalculateBound>().Resize(resizeableBackground, offsets);
        DecideArrowStates();
        if (pageIndexLabel != null)
        {
            // The label is 1-based; index 1 of 3 shows "2/3".
            pageIndexLabel.text = (1 + index) + "/" + pages.Length;
        }
    }

    void DecideArrowStates()
    {
        if (pages.Length == 0)
        {
            if (leftArrow != null)
                leftArrow.ChangeState(ActiveType.NOT_ACTIVE);
            if (rightArrow != null)
                rightArrow.ChangeState(ActiveType.NOT_ACTIVE);
            return;
        }

        if (!cyclicPages)
        {
            // Both arrows are enabled first, then the edge ones are disabled; with a single page
            // both end disabled, since index 0 is also the last index.
            leftArrow.ChangeState(ActiveType.ACTIVE);
            rightArrow.ChangeState(ActiveType.ACTIVE);
            if (index == 0)
            {
                leftArrow.ChangeState(ActiveType.NOT_ACTIVE);
            }
            if (index >= pages.Length - 1)
            {
                rightArrow.ChangeState(ActiveType.NOT_ACTIVE);
            }
        }
        else
        {
            leftArrow.ChangeState(ActiveType.ACTIVE);
            rightArrow.ChangeState(ActiveType.ACTIVE);
        }
    }

    void Start()
    {
        ActivateIndex();
    }
}
