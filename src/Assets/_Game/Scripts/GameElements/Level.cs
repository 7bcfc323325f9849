/*
 * XML-read list of level definitions, indexed by Id in PostRead for GetLevelDetails. PostRead must
 * run after deserialization or every lookup returns null; a duplicate Id keeps the first entry and
 * logs an error.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Newtonsoft.Json;

[XmlRoot("LevelInfoCollection")]
public class LevelInfoCollection : IXMLCollection
{
	[XmlElement("LevelInfo")]
	public List<LevelInfo> LevelInfoList = new List<LevelInfo>();

	[XmlIgnore]
	[JsonIgnore]
	private readonly Dictionary<int, LevelInfo> LevelInfoDictById = new Dictionary<int, LevelInfo>();

	public LevelInfo GetLevelDetails(int levelId)
	{
		// Unknown ids give null rather than throwing.
		if (!LevelInfoDictById.ContainsKey(levelId))
		{
			return null;
		}
		return LevelInfoDictById[levelId];
	}

	public void PostRead()
	{
		foreach (LevelInfo levelInfo in LevelInfoList)
		{
			try
			{
				LevelInfoDictById.Add(levelInfo.Id, levelInfo);
			}
			catch (System.Exception)
			{
				FluxCore.SingletonComponent<LogManager>.Instance.logError(FluxCore.FluxUtils.stringArrayToString("Same Key :", levelInfo.Id.ToString()), FluxCore.LogPriority.High, "LevelInfoCollection", "PostRead");
			}
		}
	}
}
