using UnityEngine;
using com.calnero.xml;
using FluxCore;

#region Class
/// <summary>
/// PriceController class is pushed into a game object that shows requirment card UI prices
/// </summary>
public class PriceController : MonoBehaviour
{
	#region Variables
	private readonly SpritePath cashThumbnail = new SpritePath("MainUI", "Scoreboard/Diamond");
	private readonly SpritePath coinThumbnail = new SpritePath("MainUI", "Scoreboard/Coin");

    public Currency price;
    public UISprite priceImage;
    public UILabel priceLabel;
	#endregion

	#region Methods

    /// <summary>
    /// PriceController's only method which is used to initialize the class, sets given currency's amount
    /// and sets requirment card UI prices' type
    /// </summary>
    /// <param name="givenCurrency">Currency whose amount and type is going to be shown</param>
    public void SetCurrency(Currency givenCurrency)
    {
        // A null or non-positive currency is rejected before any field changes, so price, label
        // and icon keep their previous values.
        if (givenCurrency == null || givenCurrency.Amount <= 0)
        {
            LogManager.Instance.logError("The Price can't be zero or negative amount");
            return;
        }

        price = givenCurrency;

        priceLabel.text = givenCurrency.Amount.ToString();

        SpritePath _spritePath;
        switch (givenCurrency.CurrencyType)
        {
            case CurrencyTypes.Cash:
                _spritePath = cashThumbnail;
                break;
            case CurrencyTypes.Coin:
                _spritePath = coinThumbnail;
                break;
            // An unhandled currency type returns after price and label were already updated, so
            // the new amount stays shown next to the previous icon.
            default:
                LogManager.Instance.logError("Requirement type not defined");
                return;
        }

        AtlasManager.Instance.SetSprite(priceImage, _spritePath);
    }
	#endregion
}
#endregion
