/// <summary>
/// The reason codes of a decoration placed in the room: bought from the decoration store, and touched while still
/// a trial (do-it-yourself) item, which opens its information pop-up.
/// </summary>
public enum BusinessLogTypes
{
    STOREITEMPURCHASED = 2103000,
    VISITORTOUCHEDTRIALDECORATIONITEM = 2104100
}
