using UnityEngine;

#region Class
/// <summary>
/// RequirmentCardUiController class is pushed into a game object which is used to configure UI of Requirment Card
/// </summary>
public class RequirmentCardUIController : MonoBehaviour
{
	#region Variables

	/// <summary>
	/// Label which will be shown on UI of Requirment Card
	/// </summary>
	public UILabel requirmentLabel;

    /// <summary>
    /// Image which will b eshown on UI of requirment card
    /// </summary>
    public UISprite requirmentImage;

	/// <summary>
	/// Game Object whose visiblity will be configured according to
    /// wheter the requirment of the card is provided
	/// </summary>
    public GameObject requirmentTick;
	#endregion
}
#endregion
