/*
 * Static lookup tables shared by the dress-up screen, keyed mostly by enum names converted with
 * ToString. DressUpCameraController.CategoryChanged reads categoryStateDict to choose a camera
 * preset. The other tables map categories to animation clip names, list the part, dress and set
 * types, name the default items and the base eye material, and supply display names.
 */
using System.Collections.Generic;

public static class DressUpConstants
{
	public static readonly List<BodyPartType> bodyPartTypes = new List<BodyPartType>()
	{
		BodyPartType.Skin,
		BodyPartType.Eye,
		BodyPartType.Ear,
		BodyPartType.Hair,
		BodyPartType.Nose,
		BodyPartType.Brow,
		BodyPartType.Eyelash,
		BodyPartType.FacialHair,
		BodyPartType.Lip
	};

	/// <summary>
	/// Uses the same category strings as categoryStateDict as keys; several categories share one
	/// clip name.
	/// </summary>
	public static readonly Dictionary<string, string> categoryAnimList = new Dictionary<string, string>()
	{
		{ CustomizableItemSetType.Costume.ToString(), "style_shop_look_hands" },
		{ DressType.Foot.ToString(), "style_shop_look_down" },
		{ DressType.Glasses.ToString(), "style_shop_look_up" },
		{ DressType.Hat.ToString(), "style_shop_look_up" },
		{ BodyPartType.Brow.ToString(), "style_shop_look_up" },
		{ BodyPartType.Eyelash.ToString(), "style_shop_look_up" },
		{ BodyPartType.Ear.ToString(), "style_shop_look_up" },
		{ BodyPartType.Eye.ToString(), "style_shop_eyes" },
		{ BodyPartType.FacialHair.ToString(), "style_shop_look_up" },
		{ BodyPartType.Hair.ToString(), "style_shop_look_up" },
		{ BodyPartType.Nose.ToString(), "style_shop_look_up" },
		{ BodyPartType.Skin.ToString(), "style_shop_look_hands" },
		{ BodyPartType.Lip.ToString(), "style_shop_look_up" }
	};

	//Key must be same as category names
	public static readonly Dictionary<string, DressUpCameraState> categoryStateDict = new Dictionary<string, DressUpCameraState>()
	{
		{ CustomizableItemSetType.Costume.ToString(), DressUpCameraState.Far },
		{ DressType.Foot.ToString(), DressUpCameraState.Bottom },
		{ DressType.Glasses.ToString(), DressUpCameraState.Close },
		{ DressType.Hat.ToString(), DressUpCameraState.Hat },
		{ BodyPartType.Brow.ToString(), DressUpCameraState.Close },
		{ BodyPartType.Eyelash.ToString(), DressUpCameraState.Close },
		{ BodyPartType.Ear.ToString(), DressUpCameraState.Hat },
		{ BodyPartType.Eye.ToString(), DressUpCameraState.Eye },
		{ BodyPartType.FacialHair.ToString(), DressUpCameraState.Close },
		{ BodyPartType.Hair.ToString(), DressUpCameraState.Hair },
		{ BodyPartType.Nose.ToString(), DressUpCameraState.Close },
		{ BodyPartType.Skin.ToString(), DressUpCameraState.Far },
		{ BodyPartType.Lip.ToString(), DressUpCameraState.Close },
		{ "Random", DressUpCameraState.Far },
		{ "Reset", DressUpCameraState.Far }
	};

	/// <summary>
	/// Costume is the only set type listed.
	/// </summary>
	public static readonly List<CustomizableItemSetType> customSetTypes = new List<CustomizableItemSetType>()
	{
		CustomizableItemSetType.Costume
	};

	/// <summary>
	/// Keys are lowercase words, unlike the capitalised enum names used as keys in the category
	/// tables, so lookups here need the lowercase form.
	/// </summary>
	public static readonly Dictionary<string, string> defaultItems = new Dictionary<string, string>()
	{
		{ "eye", "evlevo_bodypart_eye_blue"},
		{ "ear", "evlevo_bodypart_ear_base"},
		{ "nose", "evlevo_bodypart_nose_base"},
		{ "skin", "evlevo_bodypart_skin_yellow"},
		{ "mouth", "evlevo_bodypart_mouth_base"},
		{ "costume", "evlevo_customset_costume_base"},
		{ "foot", "evlevo_dress_foot_base"},
		{ "eyelash", "evlevo_bodypart_eyelash_base"},
	};

	/// <summary>
	/// Only Foot, Glasses and Hat are listed. Body, which ColorPickerController uses for set
	/// lookups, is not included.
	/// </summary>
	public static readonly List<DressType> dressTypes = new List<DressType>()
	{
		DressType.Foot,
		DressType.Glasses,
		DressType.Hat,
	};

	public static readonly string eyeBaseMaterial = "mat_evlevo_bodypart_eye_base";

	/// <summary>
	/// Plain display strings with no link to any item.
	/// </summary>
	public static readonly List<string> nameList = new List<string>()
	{
		"Cutie",
		"Pie",
		"Coco",
		"Chum",
		"Bitty",
		"Boo",
		"Lola",
		"Lu",
		"Sassy",
		"Baby",
		"Lucky",
		"Buddy",
		"Chubby",
		"Charlie",
		"Minnie",
		"Molly",
		"Jimmy",
		"Button",
		"Blossom",
		"Cupcake",
		"Darling",
		"Queen",
		"King",
		"Jo",
		"Lolly",
	};
}
