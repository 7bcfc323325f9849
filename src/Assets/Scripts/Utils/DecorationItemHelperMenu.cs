/*
 * A menu that halves or doubles the main texture of the selected decoration, keeping it between 16
 * and 1024 pixels square. SetSelectedDecoration must be called first, because it fills the labels
 * and reads the current size from the renderer. A size change loads the material from its asset
 * bundle, rescales its texture, assigns it to the decoration's shared material and refreshes the
 * labels.
 */
#region

using System.Collections;
using FluxCore;
using UnityEngine;
using Object = UnityEngine.Object;

#endregion

/// <summary>
///   Controls each item's texture size.
/// </summary>
public class DecorationItemHelperMenu : MonoBehaviour
{
	public UILabel currentSizeLabel;
	public LocalizedLabelUI displayName;
	public UILabel itemName;

	private DecorationItemController activeDecoration;

	private int currentSize = 1024;
	private readonly int maxSize = 1024;
	private readonly int minSize = 16;

	// For UI EventDelegate
	public void DecreaseTextureSize()
	{
		// Halving from 16 clamps back to 16, so the texture is still reloaded and rescaled at the
		// same size.
		var newSize = Mathf.Clamp(currentSize/2, minSize, maxSize);
		StartCoroutine(RefreshItemTexture(newSize));
	}

	// For UI EventDelegate
	public void IncreaseTextureSize()
	{
		// Doubling 512 gives 1024, and 1024 stays at 1024.
		var newSize = Mathf.Clamp(currentSize*2, minSize, maxSize);
		StartCoroutine(RefreshItemTexture(newSize));
	}

	public void SetSelectedDecoration(DecorationItemController decorController)
	{
		activeDecoration = decorController;
		RefreshLabels();
	}

	private IEnumerator RefreshItemTexture(int newSize)
	{
		if (activeDecoration != null)
		{
			// Only the model's first material slot is resized.
			var matInfo = activeDecoration.decorationDetails.ItemInfo.ModelInfo.GetMaterialInfo(0);
			yield return SingletonComponent<AssetBundleManager>.Instance.GetAssetBundle(matInfo.AssetName,
				delegate(AssetBundle ab)
				{
					var loadedMaterial = ab.LoadAsset(matInfo.AssetName, typeof(Material)) as Material;
					var texture2D = loadedMaterial.mainTexture as Texture2D;
					TextureScale.Bilinear(texture2D, newSize, newSize);
					// Assigning through sharedMaterial changes the material used by every renderer
					// that shares it, not a per-object copy.
					activeDecoration.GetComponent<Renderer>().sharedMaterial.mainTexture = texture2D;
					currentSize = newSize;
					RefreshLabels();
				});
		}
		yield return null;
	}

	private void RefreshLabels()
	{
		var decoration = activeDecoration.decorationDetails;
		itemName.text = decoration.ItemInfo.Name;
		displayName.SetLocalizationTextKey(decoration.ItemInfo.Name);
		// currentSize is re-read from the applied texture's width, which replaces any value set
		// before this call.
		currentSize = activeDecoration.GetComponent<Renderer>().sharedMaterial.mainTexture.width;
		RefreshSizeLabel();
	}

	private void RefreshSizeLabel()
	{
		currentSizeLabel.text = currentSize.ToString();
	}
}
