/*
 * On Start, resizes a component of type T on the same GameObject to fit the target camera, logging
 * an error if no camera is set or the component is absent. Subclasses supply Fit, and the camera
 * can come from the inspector or from SetCamera before Start runs.
 */
using UnityEngine;
using FluxCore;

public interface IHaveTargetCamera
{
	Camera GetCamera();
	bool HasCamera();
	void SetCamera(Camera camera);
}
public abstract class FitToCameraBase<T> : MonoBehaviour, IHaveTargetCamera where T : Component
{
	[SerializeField]
	protected Camera targetCamera = null;

	public abstract void Fit(T toFitObject);

	protected T ToFitObject{
		get{
			T result = GetComponent<T>();
			if(result == null){
				SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new string[]{"Provided object of type: ", typeof(T).ToString(),
					" couldn't be found on GameObject: ", name}));
				return null;
			}
			return result;
		}
	}
	#region IHaveTargetCamera implementation
	public Camera GetCamera ()
	{
		return targetCamera;
	}
	public bool HasCamera ()
	{
		return GetCamera() != null;
	}
	public void SetCamera (Camera camera)
	{
		targetCamera = camera;
	}
	#endregion


	/// <summary>
	/// Fitting happens only here, so a camera assigned after Start has no effect unless Fit is
	/// called directly.
	/// </summary>
	protected void Start(){
		if(HasCamera()){
			Fit(ToFitObject);
		}
		else{
			SingletonComponent<LogManager>.Instance.logError("Target camera isn't provided");
		}
	}
}
