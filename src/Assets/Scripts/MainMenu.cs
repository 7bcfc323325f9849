/// <summary>
/// Lists the seven main menu buttons; their values run from 0 to 6 in declaration order.
/// </summary>
public enum MainMenuButtonType {
    Decoration,
    DressUp,
    Crafting,
    Shop,
    Friends,
    TownCenter,
    Skills
}
