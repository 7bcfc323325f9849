/// <summary>
/// A component fitted to an orthographic camera, which SetOrthoCameraAsNGUICamera points at the NGUI camera.
/// </summary>
public interface IHaveOrthoTargetCamera : IHaveTargetCamera
{
}
