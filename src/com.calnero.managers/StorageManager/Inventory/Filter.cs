/*
 * Pairs a filter type with a string value, such as a room name.
 */
using System.Xml.Serialization;

public class Filter
{

	[XmlElement("Type")]
	public FilterType Type;
	public string Value;

	public Filter()
	{
	}

	public Filter(FilterType type, string value)
	{
		this.Type = type;
		this.Value = value;
	}
}
