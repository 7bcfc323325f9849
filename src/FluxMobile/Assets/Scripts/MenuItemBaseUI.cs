#region

using System;
using System.Collections.Generic;
using FluxCore;
using UnityEngine;
using Currency = com.calnero.xml.Currency;
using SpritePath = com.calnero.xml.SpritePath;

#endregion

public class MenuItemBaseUI : ConditionalButtonUI, IPoolable
{
	public ItemBase itemBase;
	public UISprite itemImage;
	public UILabel nameLabel;
	public List<GameObject> priceList = new List<GameObject>();

	#region Overrides of NguiComponentBase

	protected override void Init()
	{
		base.Init();
		Refresh();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Destroy also releases the atlas through PrepareForPool.
		PrepareForPool();
	}

	#endregion

	protected void Refresh()
	{
		// itemBase must be set before Init, which Start calls.
		SetPrice(itemBase.ItemInfo.Price);
		if (nameLabel != null)
			nameLabel.GetComponent<LocalizedLabelUI>().SetLocalizationTextKey(itemBase.ItemInfo.Name);
		SetMenuItemSprite();
	}

	/// <summary>
	///   Sets the given label's text to other given label text.
	/// </summary>
	/// <param name="newNameLabel">New label data pack.</param>
	protected virtual void SetMenuItemNameLabel(string newNameLabel)
	{
		if (nameLabel != null)
		{
			nameLabel.text = newNameLabel;
		}
		else
		{
			SingletonComponent<LogManager>.Instance.logWarning("Name Label is null");
		}
	}

	/// <summary>
	///   Sets the item's thumbnail sprite.
	/// </summary>
	/// <param name="callback">Called with the atlas and sprite path once the sprite is set</param>
	protected virtual void SetMenuItemSprite(Action<UIAtlas, SpritePath> callback = null)
	{
		if (itemImage == null)
			return;
		// The callback fires after AtlasManager sets the sprite. Nothing happens when itemImage is
		// null.
		AtlasManager.Instance.SetSprite(itemImage, itemBase.ItemInfo.Thumbnail, delegate
		{
			if (callback != null)
			{
				callback(itemImage.atlas, itemBase.ItemInfo.Thumbnail);
			}
		});
	}

	/// <summary>
	///   Sets the given widget's UiLabel and UiSprite to other given price.
	/// </summary>
	/// <param name="price">New price data pack.</param>
	protected virtual void SetPrice(Currency price)
	{
		if (price == null)
		{
			SingletonComponent<LogManager>.Instance.logError("price cannot be null");
			return;
		}

		foreach (var aPriceObject in priceList)
		{
			// Each price object needs at least one UILabel and one UISprite below it, inactive
			// ones included. The first of each is used.
			var uiLabel = aPriceObject.GetComponentsInChildren<UILabel>(true)[0];
			var uiSprite = aPriceObject.GetComponentsInChildren<UISprite>(true)[0];

			uiLabel.text = price.Amount.ToString();
			// For a currency other than Tk or Coin, the amount is still written and only the
			// sprite is left unchanged.
			if (price.CurrencyType == CurrencyTypes.Tk)
			{
				uiSprite.spriteName = "Scoreboard/Diamond";
			}
			else if (price.CurrencyType == CurrencyTypes.Coin)
			{
				uiSprite.spriteName = "Scoreboard/Coin";
			}
			else
			{
				Debug.LogError("SetPrice Invalid Currency");
			}
		}
	}

	#region Messages

	private void Start()
	{
		Init();
	}

	#endregion

	#region Implementation of IPoolable

	public virtual void PrepareForPool()
	{
		AtlasManager.Instance.ReleaseAtlas(itemImage);
	}

	public virtual void ResetInformation()
	{
	}

	#endregion
}
