using UnityEngine;
using MiniGames.WheelOfFortune;
using com.calnero.xml;

/// <summary>
/// Shows the active spin price on the button and refreshes it when the gateway raises
/// SettingChange.
/// </summary>
public class SpinBuyButton : MonoBehaviour 
{
    void OnSettingChange()
    {
        Currency price = WheelOfFortuneController.settings.active.spinPrice as Currency;
        transform.Find("GemLabel").GetComponent<UILabel>().text = price.Amount.ToString();
        // Only a coin price swaps the icon; for other currency types the existing icon is left as
        // it is.
        if (price.CurrencyType == CurrencyTypes.Coin)
        {
            transform.Find("GemIcon").GetComponent<UISprite>().spriteName = "Rewards/RewardIconCoin";
        }
    }

    void Start () 
    {
        OnSettingChange();
        // The label is filled once before subscribing, so it is correct before the first settings
        // change.
        WheelOfFortuneController.gateway.SettingChange += OnSettingChange;
    }    
}
