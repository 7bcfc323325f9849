/// <summary>
/// A screen that lists prerequisites (requirements, a price): told when one of them becomes met or unmet.
/// </summary>
public interface IHavePrerequisites
{
    void PrerequisitesAreUpdated();
}
