/// <summary>
/// Where a friend or an account comes from: the game itself (anonymous player ids), a social network, or the
/// game's own custom characters (NPCs and celebrities kept as friends).
/// </summary>
public enum VendorType
{
    Anonymous,
    Facebook,
    CustomEvlevo
}
