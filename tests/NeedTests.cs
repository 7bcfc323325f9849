/*
 * Loads the shipped "Needs" collection through the asset bundle manager and checks its sorted
 * state limits, and checks that an empty collection has a maximum capacity of zero.
 */
using FluxCore;
using System.Linq;
using UnityEngine;
using Xunit;

public class NeedTests
{
    public NeedTests()
    {
        EngineLoop.Reset();
    }

    private static NeedCollection LoadNeeds()
    {
        AssetBundleManager.Instance.SetSourceTypes(ServerSourceAddress.Rel, XmlSourceType.Bundle, "");
        NeedCollection needs = null;
        AssetBundleManager.Instance.LoadCollectionAsyncFromXml<NeedCollection>("Needs", loaded => needs = loaded);
        // The load completes through the frame loop; if it has not finished within 5 frames, this
        // returns null.
        EngineLoop.RunUntil(() => needs != null, 5);
        return needs;
    }

    [Fact]
    public void StateLimitsComeSortedWithTheirIndex()
    {
        NeedCollection needs = LoadNeeds();

        var limits = needs.GetCurrentNeedCapacity().SortedStateLimitWithIndexList;

        // Limits 20 and 60 come back in ascending order, paired with indices 0 and 1.
        Assert.Equal(new[] { 20, 60 }, limits.Select(l => l.stateLimit).ToArray());
        Assert.Equal(new[] { 0, 1 }, limits.Select(l => l.index).ToArray());
    }

    [Fact]
    public void MaxCapacityOfNoNeedsIsZero()
    {
        Assert.Equal(0, new NeedCollection().GetCurrentMaxNeedCapacity());
    }
}
