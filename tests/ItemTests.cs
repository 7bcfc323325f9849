/*
 * Loads the shipped XML collections for dresses, body parts and costume sets through the asset
 * bundle manager and checks their contents, lookups and type tests. It then checks currency
 * aliases, sprites, and the sell price and stack limit rules of a single item.
 */
using System.Collections.Generic;
using System.Linq;
using com.calnero.requirements;
using FluxCore;
using UnityEngine;
using Xunit;

public class ItemTests
{
    public ItemTests()
    {
        EngineLoop.Reset();
        // Local sources only, so collections are read from the local XML data.
        SingletonComponent<AssetBundleManager>.Instance.SetSourceTypes(ServerSourceAddress.Local, XmlSourceType.Local, null);
    }

    private static T Load<T>(string name) where T : IXMLCollection
    {
        T loaded = default(T);
        // The separate flag tells a callback that never ran within 20 frames apart from one that
        // delivered a value, and the assert fails on the former.
        bool done = false;
        SingletonComponent<AssetBundleManager>.Instance.LoadCollectionAsyncFromXml<T>(name, c => { loaded = c; done = true; });
        EngineLoop.RunUntil(() => done, 20);
        Assert.True(done);
        return loaded;
    }

    [Fact]
    public void WardrobeCollectionsLoadFromTheShippedXmlSortedByRequiredLevel()
    {
        DressCollection dresses = Load<DressCollection>("Dresses");

        Assert.Equal(8, dresses.DressList.Count);
        // Eight entries in ascending order of required level: six at 0, then 2 and 3.
        Assert.Equal(new[] { 0, 0, 0, 0, 0, 0, 2, 3 }, dresses.DressList.Select(d => d.ItemInfo.GetRequiredLevel()).ToArray());
        Dress hat = dresses.GetDressDetailsById(2001);
        Assert.True(hat.IsTypeOf(DressType.Hat));
        Assert.True(hat.IsTypeOf(CustomizableItemType.Dress));
        Assert.Equal("dressup.category.hat", hat.GetTypeKey());
        Assert.Equal(150, hat.ItemInfo.Price.Amount);
        Assert.Equal(CurrencyTypes.Coin, hat.ItemInfo.Price.CurrencyType);
        Assert.Equal("Hat", hat.GetFilterList(FilterType.DressType).Single().Value);

        BodyPartCollection bodyParts = Load<BodyPartCollection>("BodyParts");
        Assert.True(bodyParts.GetBodyPart("evlevo_bodypart_hair_short").IsColorChangeWithSkin());
        Assert.True(bodyParts.GetBodyPart(1003).IsTypeOf(BodyPartType.Hair));

        CustomizableItemSetCollection sets = Load<CustomizableItemSetCollection>("CustomSets");
        CustomizableItemSet summer = sets.GetCustomSet(3001);
        Assert.True(summer.IsTypeOf(CustomizableItemSetType.Costume));
        // Every dress id named by the summer costume set must resolve in the dress collection.
        Assert.All(summer.ItemList, id => Assert.NotNull(dresses.GetDressDetailsById(id)));
    }

    [Fact]
    public void CurrencyNamesOfTheOtherScreensAreTheSameCurrencies()
    {
        // These pairs are the same enum values under other names, so either name can be used.
        Assert.Equal(CurrencyTypes.Coin, CurrencyTypes.SOFT_CURRENCT);
        Assert.Equal(CurrencyTypes.Cash, CurrencyTypes.HARD_CURRENCY);
        Assert.Equal("Scoreboard/Coin", CurrencyTypes.Gold.GetSprite().SpriteName);
        Assert.Equal("Scoreboard/Diamond", CurrencyTypes.Gem.GetSprite().SpriteName);
        Assert.Equal("NoThumbnailIcon", CurrencyTypes.HomeValue.GetSprite().SpriteName);
    }

    [Fact]
    public void SellPriceIsHalfThePriceInTheSameCurrency()
    {
        var info = new ItemInfo(7, "lamp") { Price = new com.calnero.xml.Currency(CurrencyTypes.Cash, 9) };
        // Half of 9 is 4.5; the expected 4 shows the half is rounded down, and the cash currency
        // is kept.
        Assert.Equal(4, info.CalculateSellPrice().Amount);
        Assert.Equal(CurrencyTypes.Cash, info.CalculateSellPrice().CurrencyType);
        // No stack limit until one is set.
        Assert.False(info.HasStackLimit());
        info.StackLimit = 2;
        Assert.True(info.HasStackLimit());
    }
}
