/*
 * Resizes an NGUI sprite's rect to fill the orthographic camera view, compensating for its world
 * scale.
 */
using UnityEngine;

  public class FitUISpriteToOrthoCamera : FitToOrthoCameraBase<UISprite>
  {
    public override void Fit(UISprite toFitObject)
    {

      Vector2 widthHeightVector = GetToFitWidthHeight(toFitObject);
      toFitObject.SetRect(0, 0, widthHeightVector.x, widthHeightVector.y);
    }
  }
