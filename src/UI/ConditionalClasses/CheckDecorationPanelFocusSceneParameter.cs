/// <summary>
/// Supplies the decoration-shop key pair for scene parameters, which the base class reads to focus
/// a panel.
/// </summary>
public class CheckDecorationPanelFocusSceneParameter : CheckFocusSceneParameterBase
{
    protected override string SceneParameterFocusBehaviourTypeKey
    {
        get
        {
            return @"DecorationShopFocusType";
        }
    }

    protected override string SceneParameterFocusInputKey
    {
        get
        {
            return @"DecorationShopFocusInput";
        }
    }
}
