using UnityEngine;

#region Class
/// <summary>
/// TypeStorageUpgradeButtonController class is pushed into a game object which is used to configure UI of the
/// storage upgrade button: it activates either the buyout button with its price or the complete button.
/// </summary>
public class TypeStorageUpgradeButtonController : MonoBehaviour
{
    #region Variables
    
    public UILabel buyoutPrice;
    public GameObject buyoutButton;
    public GameObject completeButton;

    #endregion

    #region Methods

    /// <summary>
    /// TypeStorageUpgradeButton method to activate the buyout button and show its price
    /// </summary>
    /// <param name="price">Buyout price</param>
    public void activateBuyoutButton(int price)
    {
        buyoutButton.SetActive(true);
        buyoutPrice.text = price.ToString();
    }

    /// <summary>
    /// TypeStorageUpgradeButton method to activate the complete button
    /// </summary>
    public void activateCompleteButton()
    {
        completeButton.SetActive(true);
    }
    #endregion
}
#endregion
