/// <summary>
/// Every step tutorial must implement a unique 'TutorialType'.
/// Like 'FirstTimeTutorial', 'FirstVisitTutorial' etc. 
/// </summary>
public enum TutorialType
{
    /// <summary>
    /// FirstTimeTutorial is 0, so it is also the default value.
    /// </summary>
    FirstTimeTutorial,
    FirstVisitTutorial,
    NeedIncreaseTutorial,
    SkillTutorial,
    StyleShopTutorial,
    TownCenterTutorial,
    FriendInteractionTutorial
}
