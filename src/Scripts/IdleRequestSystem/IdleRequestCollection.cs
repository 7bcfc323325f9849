/*
 * XML root of the idle request data: the global timing values and the list of requests. PostRead
 * does nothing.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class IdleRequestCollection : IXMLCollection
{
    public int idleShowPeriod;
    public int idleShowTime;
    /// <summary>
    /// The manager compares this with Time.time, so no request shows earlier than this many
    /// seconds.
    /// </summary>
    public int idleStartTime;

    [XmlArray("IdleRequests")]
    [XmlArrayItem("IdleRequest")]
    public List<IdleRequest> IdleRequestList = new List<IdleRequest>();

    public void PostRead()
    {
    }
}
