/*
 * Holds the animatable items read from XML and looks items up by their ItemInfo name with an
 * exact, case-sensitive match. PostRead must run after each read to fill the name index; until
 * then every lookup misses and logs an error.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using FluxCore;

[XmlRoot("AnimatableItemCollection")]
public class AnimatableItemCollection : IXMLCollection
{
    [XmlArray("AnimatableItems")]
    [XmlArrayItem("AnimatableItem")]
    public List<AnimatableItem> AnimatableItemList = new List<AnimatableItem>();

    /// <summary>
    /// XmlIgnore keeps the index out of the XML. Ordinal comparison makes "Hat" and "hat" different
    /// keys.
    /// </summary>
    [XmlIgnore]
    private readonly Dictionary<string, AnimatableItem> animatableItemsByName = new Dictionary<string, AnimatableItem>(StringComparer.Ordinal);

    /// <summary>
    /// The item of that name, or null (logged) when the collection has none.
    /// </summary>
    public AnimatableItem GetAnimatableItem(string itemName)
    {
        AnimatableItem item;
        // The null check comes first because Dictionary.TryGetValue throws on a null key.
        if (itemName != null && animatableItemsByName.TryGetValue(itemName, out item))
        {
            return item;
        }
        SingletonComponent<LogManager>.Instance.logError("No animatable item " + itemName, LogPriority.High, "AnimatableItemCollection", "GetAnimatableItem");
        return null;
    }

    /// <summary>
    /// Rebuilds the index from scratch. On a duplicate name the first item in list order is kept,
    /// and later ones are logged and skipped.
    /// </summary>
    public void PostRead()
    {
        animatableItemsByName.Clear();
        foreach (AnimatableItem item in AnimatableItemList)
        {
            if (animatableItemsByName.ContainsKey(item.ItemInfo.Name))
            {
                SingletonComponent<LogManager>.Instance.logError("Same Key --> " + item.ItemInfo.Name, LogPriority.High, "AnimatableItemCollection", "PostRead");
                continue;
            }
            animatableItemsByName.Add(item.ItemInfo.Name, item);
        }
    }
}
