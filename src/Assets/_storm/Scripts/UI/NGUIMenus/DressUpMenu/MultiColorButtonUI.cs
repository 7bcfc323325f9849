/*
 * Button for one color variant in the dress-up color menu. On start it finds the menu loader among
 * its parents and shows the variant's thumbnail. It forwards clicks to that loader and switches to
 * Selected or Normal when the loader reports the chosen variant.
 */
using UnityEngine;
using FluxCore;

public class MultiColorButtonUI : ConditionalButtonUI 
{
    public MultiColorDetail multiColorDetail;
    public UISprite thumbnail;

    private MultiColorMenuLoader menuLoader;

    /// <inheritdoc />
    void Start()
    {
        Init();
        menuLoader = gameObject.GetComponentInParent<MultiColorMenuLoader>();
        RefreshUi();
    }

    private void RefreshUi()
    {
        if (thumbnail!=null && multiColorDetail != null)
        {
            ManagerBase<AtlasManager>.Instance.SetSprite(thumbnail,multiColorDetail.GetSpritePath());
        }
    }

    public void RefreshState(MultiColorDetail selectedColorDetail)
    {
        // Variants are matched by Type alone.
        if (multiColorDetail.Type == selectedColorDetail.Type)
        {
            ChangeState((int)MultiColorButtonState.Selected);
        }
        else
        {
            ChangeState((int)MultiColorButtonState.Normal);
        }
    }

    public void ColorButtonClicked()
    {
        if (menuLoader != null)
        {
            menuLoader.ColorButtonClicked(multiColorDetail);
        }
    }
}
