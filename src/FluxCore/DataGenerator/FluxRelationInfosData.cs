using System.Collections.Generic;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// The player data document "RelationInfos": the relation with each friend, by friend id.
    /// </summary>
    public class FluxRelationInfosData
    {
        public Dictionary<string, FluxRelationInfoData> RelationInfoDict = new Dictionary<string, FluxRelationInfoData>();
    }
}
