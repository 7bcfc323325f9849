using System.Collections;
using FluxCore;
using UnityEngine;

public class CopyScaleToSelf : MonoBehaviour
{
	// Timing sorun cikartmasin diye otomatik hesaplayan bir fonksiyon
	// yazmiyorum. Injectorde tam objenin yerini tuttugunu dusunebilirim.
	public Transform targetTransform;
	public int copyAfterFramesLater = 1;
	
	/// <summary>
	/// Waits copyAfterFramesLater frames, or none if it is 0 or less, then copies the scale once.
	/// Later changes to the target are not followed.
	/// </summary>
	private IEnumerator Start()
	{
		
		// The field is counted down in place, so it reads 0 once the copy is done.
		while (copyAfterFramesLater > 0)
		{
			yield return null;
			copyAfterFramesLater--;
		}
		
		if (targetTransform == null)
		{
			SingletonComponent<LogManager>.Instance.logError("No target transform provided");
			yield break;
		}
		
		transform.localScale = targetTransform.localScale;
	}
}
