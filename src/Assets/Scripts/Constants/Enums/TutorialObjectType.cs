/// <summary>
/// Invalid is 0 and the default; the real objects number from 1.
/// </summary>
public enum TutorialObjectType
{
    /// <summary>
    /// Default value. Not used for any purpose.
    /// </summary>
    Invalid,

    QuestButton, // Blink
    NeedMenu, // Blink
    FirstTimeStyleShopTabScroll, // Slide
    SlideObject,
    FriendInteraction, // BringPanelInteractionUIWithObject
    FriendClick, // FriendClick
}
