/// <summary>
/// A collection read from the game's XML data; PostRead indexes what was read.
/// </summary>
public interface IXMLCollection
{
    void PostRead();
}
