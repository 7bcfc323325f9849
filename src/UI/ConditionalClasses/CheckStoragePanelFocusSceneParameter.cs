/// <summary>
/// Storage-panel key pair for the focus type and focus input scene parameters.
/// </summary>
public class CheckStoragePanelFocusSceneParameter : CheckFocusSceneParameterBase
{
    protected override string SceneParameterFocusBehaviourTypeKey
    {
        get
        {
            return @"StorageFocusType";
        }
    }

    protected override string SceneParameterFocusInputKey
    {
        get
        {
            return @"StorageFocusInput";
        }
    }
}
