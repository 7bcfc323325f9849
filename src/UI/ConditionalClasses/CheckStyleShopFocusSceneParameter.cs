/// <summary>
/// Style-shop key pair for the focus type and focus input scene parameters.
/// </summary>
public class CheckStyleShopFocusSceneParameter : CheckFocusSceneParameterBase
{
    protected override string SceneParameterFocusBehaviourTypeKey
    {
        get
        {
            return @"StyleShopFocusType";
        }
    }

    protected override string SceneParameterFocusInputKey
    {
        get
        {
            return @"StyleShopFocusInput";
        }
    }
}
