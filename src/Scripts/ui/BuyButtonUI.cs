/*
 * Fills a buy button with a price amount and currency icon, and wires a click callback.
 */
using com.calnero.xml;
using System;
using UnityEngine;

public class BuyButtonUI : MonoBehaviour
{
    [SerializeField]
    UILabel _amountLabel;

    [SerializeField]
    UISprite _amountIcon;

    public BuyButtonUI()
    {
    }

    public void Initalize( Currency price, Action onClick )
    {
        var control = GetComponent<UIButton>();

        // When the parameter check fails, nothing is set and no click handler is added.
        if ( !Util.CheckMethodParameters( "BuyButtonUI", "Initalize", price, onClick, control ) )
        {
            return;
        }

        _amountLabel.text = price.Amount.ToString();
        ManagerBase<AtlasManager>.Instance.SetSprite( _amountIcon, price.CurrencyType.GetSprite() );

        EventDelegate.Add( control.onClick, () => onClick() );
    }

    protected void OnDestroy()
    {
        // Pairs with the SetSprite call in Initalize to release the atlas the icon used.
        ManagerBase<AtlasManager>.Instance.ReleaseAtlas( _amountIcon );
    }
}
