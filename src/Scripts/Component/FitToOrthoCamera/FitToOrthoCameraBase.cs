using UnityEngine;

using SyviTec;
using FluxCore;

public abstract class FitToOrthoCameraBase<T> : FitToCameraBase<T>, IHaveOrthoTargetCamera where T : Component
  {
        /// <summary>
        /// Gets the camera view size using world units. 
        /// Since the ScreenToWorldPoint acts weirdly when trying to get the vector of width IE (0;height) when there's no height,
        /// we have to make use of viewport. 
        /// </summary>
        /// <returns>The camera view size.</returns>
    protected Vector2 GetCameraViewSize()
    {
      if(HasCamera())
      {
        Vector2 bottomLeft = targetCamera.ViewportToWorldPoint(new Vector3(0, 0));
        Vector2 bottomRight = targetCamera.ViewportToWorldPoint(new Vector3(1, 0));
        Vector2 topLeft = targetCamera.ViewportToWorldPoint(new Vector3(0, 1));
        
        return new Vector2(Mathf.Abs((bottomLeft - bottomRight).x),Mathf.Abs((bottomLeft - topLeft).y));
      }
      return Vector2.zero;
    }


    /// <summary>
    /// This will try to get the width and height of the toFitObject and try to fit to targetCamera.
    /// The height and width will be divivded by targetObject's lossy scale as we can't depend on its localscale,
    /// but the localscale of its parents.
    /// </summary>
    /// <returns>The toFitObject after resizing to fit to targetCamera.</returns>
    /// <param name="toFitObject">The UI object to resize to the camera.</param>
    protected Vector2 GetToFitWidthHeight(T toFitObject)
    {

      Vector2 toFitInfo = GetCameraViewSize();
      Vector3 lossyScale = toFitObject.transform.lossyScale;

      return new Vector2(toFitInfo.x *  (1 / lossyScale.x), toFitInfo.y * (1 / lossyScale.y));
     
    }


    /// <summary>
    /// Hides the base Start and only runs it for an orthographic camera; otherwise logs and fits
    /// nothing.
    /// </summary>
    protected new void Start()
    {
      if (HasCamera()) {
        
        if (targetCamera.orthographic) {
          base.Start ();
        }else {
          LogManager.Instance.logError (FluxUtils.stringArrayToString (new string[]  {
              "Target camera is not Orthographics: ", targetCamera.name
          }));
        }
      } else {
        LogManager.Instance.logError ("Target camera isn't provided");
      }
    }
  }
