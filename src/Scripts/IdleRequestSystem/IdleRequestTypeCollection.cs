/*
 * XML list of request types, searched by id. GetIdleRequestType returns the first match, or null
 * if nothing matches.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class IdleRequestTypeCollection
{
    [XmlElement("IdleRequestType")]
    public List<IdleRequestType> IdleRequestTypeList = new List<IdleRequestType>();

    public IdleRequestType GetIdleRequestType(int id)
    {
        IdleRequestType irt = IdleRequestTypeList.Find(a => a.Id == id);
        return irt;
    }
}
