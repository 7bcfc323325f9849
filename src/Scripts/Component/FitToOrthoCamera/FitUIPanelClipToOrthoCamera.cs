/*
 * Sizes an NGUI panel's rect to the orthographic camera's view, converted through the panel's
 * lossy scale.
 */
using UnityEngine;


  public class FitUIPanelClipToOrthoCamera : FitToOrthoCameraBase<UIPanel>
  {
    public override void Fit(UIPanel toFitObject)
    {
      
      Vector2 widthHeight = GetToFitWidthHeight(toFitObject);
      
      toFitObject.SetRect(0, 0, widthHeight.x, widthHeight.y);
    }

  }
