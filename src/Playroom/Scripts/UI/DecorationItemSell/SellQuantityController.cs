using UnityEngine;
using System.Collections;
using FluxCore;
using com.calnero.sounds;
using com.calnero.xml;

/// <summary>
/// Drives a sell-quantity popup. The plus and minus handlers move a quantity between 1 and a
/// maximum supplied by a delegate, refresh the quantity and total price labels, and enable or
/// disable the buttons. The owner assigns the three delegates that give the maximum, the unit price
/// and the sell action. Confirming calls the sell delegate, plays a sound and destroys the popup
/// component found on the same object.
/// </summary>
public class SellQuantityController : MonoBehaviour {
	
	private int currentQuantity = 1;
	/// <summary>
	/// These defaults keep the popup usable before the owner assigns real delegates: the maximum is
	/// 1, the price is 0, and selling does nothing.
	/// </summary>
	public GetMaxQuantity getMaxQuantity = delegate(){
		return 1;
	};
	public GetUnitPrice getUnitPrice = delegate(){
		return 0;
	};
	public Sell sell = delegate(int quantity){
		
	};
	
	private SellQuantityPopUp sellPopUp;
	
	public UIButton minusButton;
	public UIButton plusButton;
	public UILabel priceLabel;
	public UILabel quantityLabel;
	public UILabel toSellItemNameLabel;
	public UISprite currencyImage;
	public UISprite toSellImage;
	
	public void OnDecreamentRequest(){
		if(sellPopUp.CheckSource("Decoration")){LogManager.Instance.logAction(2108030);}
		currentQuantity --;
		if(currentQuantity <= 1){
			currentQuantity = 1;
		}
		setCurrentQuantityToLabel();
		setButtonStates();

	}
	
	public void OnIncreamentRequest(){
		if(sellPopUp.CheckSource("Decoration")){LogManager.Instance.logAction(2108020);}
		// There is no upper clamp here; setButtonStates disables the plus button once the quantity
		// reaches the maximum.
		currentQuantity ++;
		setCurrentQuantityToLabel();
		setButtonStates();

	}
	
	public void sellCurrentQuantity(){
		if(sellPopUp.CheckSource("Decoration")){LogManager.Instance.logAction(2108040);}
		sell(currentQuantity);		
		SoundManager.Instance.PlaySound("sfx_decorationitem_sell");
		sellPopUp.DestroyPopup();
	}
	
	public void setButtonStates(){
		if(currentQuantity <= 1){
			minusButton.isEnabled = false;
		}else{
			minusButton.isEnabled = true;
		}
		
		if(currentQuantity >= getMaxQuantity()){
			plusButton.isEnabled = false;
		}else{
			plusButton.isEnabled = true;
		}

	}
	
	public void SetCurrencyType(CurrencyTypes cType){
		currencyImage.spriteName = cType.GetSprite().SpriteName;
	}
	
	public void setCurrentQuantityToLabel(){
		quantityLabel.text = currentQuantity.ToString() + "/" + getMaxQuantity().ToString();
		// The total is the unit price times the quantity, for example 25 × 3 shows 75.
		priceLabel.text = (getUnitPrice() * currentQuantity).ToString();
	}
	
	public void SetImageTo(UISprite aNewImage){
		toSellImage.atlas = aNewImage.atlas;
		toSellImage.spriteName = aNewImage.spriteName;
	}
	
	public void SetImageTo(SpritePath path){
		AtlasManager.Instance.SetSprite(toSellImage, path);
	}
	
	
	public delegate int GetMaxQuantity();
	public delegate int GetUnitPrice();
	public delegate void Sell(int quantity);
	// Use this for initialization
	IEnumerator Start () {
		setCurrentQuantityToLabel();
		// sellPopUp is only looked up here, so the handlers depend on Start having run first.
		sellPopUp = gameObject.GetComponent<SellQuantityPopUp>();
		// The labels fill immediately, but the button states are set only after this one-frame
		// wait.
		yield return new WaitForFrame(1);
		setButtonStates();
	}
}
