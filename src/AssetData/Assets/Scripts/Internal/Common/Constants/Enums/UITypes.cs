/// <summary>
/// UI elements that can be addressed, each pinned to a value from 0 to 20. All is 0, so a
/// default-initialized field of this type means All rather than nothing.
/// </summary>
public enum UITypes
{
    All = 0,
    MainMenu = 1,
    Inventory = 2,
    MapButton = 3,
    HomeButton = 4,
    QuestButton = 5,
    SettingsButton = 6,
    ExperinceMenu = 7,
    NeedMenu = 8,
    MinigameTop = 9,
    MinigameTopLeft = 10,
    MinigameTopRight = 11,
    MinigameResultTop = 12,
    MinigameResultTopLeft = 13,
    MinigameResultTopRight = 14,
    MinigamePauseButton = 15,
    MinigameHighScore = 16,
    Skill = 17,
    FriendsButton = 18,
    HomeValueMenu = 19,
    MysteryChestButton = 20
}
