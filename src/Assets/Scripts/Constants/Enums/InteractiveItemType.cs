/// <summary>
/// Kind of an interactive decoration: one that restores needs or one that trains a skill.
/// </summary>
public enum InteractiveItemType
{
    /// <summary>
    /// Need is the value 0, so an unset interactive item restores needs.
    /// </summary>
    Need,
    Skill
}
