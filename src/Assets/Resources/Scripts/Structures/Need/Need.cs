using System.Xml.Serialization;

/// <summary>
/// A need of the character (Hunger, Fun, Rest, Hygiene, Social) as the Needs collection defines it:
/// it starts at StartValue, is at most Capacity, and falls by one every ChangeFrequencyInSeconds.
/// </summary>
[XmlRoot("Need")]
public class Need
{
    public int Id;

    public string Name;

    public int Capacity;

    public int StartValue;

    public int ChangeFrequencyInSeconds;
}
