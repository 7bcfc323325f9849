/*
 * XML-described behaviour type. The manager creates an instance of the class whose name equals
 * Name.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class IdleRequestType
{
    public int Id;
    public string Name;

    public List<string> ParameterTypes = new List<string>();

}
