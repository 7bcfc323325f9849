/// <summary>
/// Character relation types with player.
/// </summary>
/// <remarks>
/// Character can be 'Acquiantance', 'Friend', 'Enemy' or 'Romance' in order to player.
/// Other relation types are custom friend or can be add after.
/// You can also check icon names or some other specifications in 'RelationConstants.cs'.
/// </remarks>
/// <seealso cref="RelationConstants"/>
public enum RelationType
{
    /// <summary>
    /// Default value of this enum. Not used for any purpose.
    /// </summary>
    Invalid,

    /// <summary>
    /// Means character is acquiantance with player.
    /// </summary>
    Acquiantance,

    /// <summary>
    /// Means character is friend with player.
    /// </summary>
    Friend,

    /// <summary>
    /// Means character is enemy player.
    /// </summary>
    Enemy,

    /// <summary>
    /// Means character is romance with player.
    /// </summary>
    Romance
}
