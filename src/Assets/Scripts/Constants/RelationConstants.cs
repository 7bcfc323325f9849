using com.calnero.xml;

/// <summary>
/// What each relation type looks like and how it is logged: the colour of its titles, its icons (a small one for the
/// level stars of friend lists and cards, a big one for the level-up pop-up; an acquaintance has none) and the diff
/// types under which LogManager records the changes of its points and of its level.
/// </summary>
public static class RelationConstants
{
    private const string IconAtlas = "MainUI";

    /// <summary>
    /// The title colour of the type, as NGUI's [RRGGBB] tint takes it.
    /// </summary>
    public static string GetTypeColor(this RelationType type)
    {
        switch (type)
        {
            case RelationType.Friend:
                return "3FA535";
            case RelationType.Enemy:
                return "C8372D";
            case RelationType.Romance:
                return "E0508C";
            default:
                return "8C8C8C";
        }
    }

    public static SpritePath GetIcon(this RelationType type)
    {
        return HasIcon(type) ? new SpritePath(IconAtlas, "Relation/" + type + "Icon") : null;
    }

    public static SpritePath GetBigIcon(this RelationType type)
    {
        return HasIcon(type) ? new SpritePath(IconAtlas, "Relation/" + type + "IconBig") : null;
    }

    /// <summary>
    /// The diff type of a change of the type's relation level (0: not logged under a type of its own).
    /// </summary>
    public static int GetLevelDiffType(this RelationType type)
    {
        switch (type)
        {
            case RelationType.Friend:
                return 41;
            case RelationType.Enemy:
                return 43;
            case RelationType.Romance:
                return 45;
        }
        return 0;
    }

    /// <summary>
    /// The diff type of a change of the type's relation points (0: the type has no points).
    /// </summary>
    public static int GetPointDiffType(this RelationType type)
    {
        switch (type)
        {
            case RelationType.Friend:
                return 40;
            case RelationType.Enemy:
                return 42;
            case RelationType.Romance:
                return 44;
        }
        return 0;
    }

    private static bool HasIcon(RelationType type)
    {
        return type == RelationType.Friend || type == RelationType.Enemy || type == RelationType.Romance;
    }
}
