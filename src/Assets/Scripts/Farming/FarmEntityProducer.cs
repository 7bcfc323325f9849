using System.Collections.Generic;
using FluxCore;

public abstract class FarmEntityProducer : FarmEntityBase
{
    /// <summary>
    ///  Items that this farm entity can produce, first one should be the non lucky drop
    /// </summary>
    protected List<Drop>                dropList;
    protected List<ActionParameter>     actionParameterList;
    protected float                     duration;

    protected FarmEntityProducer(FarmEntityData farmEntityData) : base(farmEntityData)
    {
        // Only the first action's drops become DropList. An empty actionList makes this indexer
        // throw.
        dropList = farmEntityData.actionList[0].DropItems;
        // The data's list is shared by reference, not copied.
        actionParameterList = farmEntityData.actionList;
        duration = farmEntityData.duration;
    }

    /// <summary>
    /// Items that this farm entity can produce, first one should be the non lucky drop
    /// </summary>
	public virtual List<Drop> DropList { get { return dropList; } }

    /// <summary>
    /// List of action parameters(SetProducer, CollectProducer, etc) 
    /// </summary>
	public virtual List<ActionParameter> ActionParameterList { get { return actionParameterList; } }

    /// <summary>
    /// Duration of the production, should be provided by config
    /// </summary>
	public virtual float Duration { get { return duration; } }

    /// <summary>
    /// The action is looked up by name on every access. The result is null when no listed action
    /// has that name.
    /// </summary>
    public virtual ActionParameter SetProducerActionParameter {
        get { return getActionParameterByType("FarmProducerSet"); }
    }

    public virtual ActionParameter CollectProducerActionParameter {
        get { return getActionParameterByType("FarmProducerCollect"); }
    }

    /// <summary>
    /// Returns all possiable drops' CollectibleItem form of the farm entity
    /// </summary>
    /// <returns>CollectibleItem of the DropList</returns>
    public List<CollectibleItem> getPossibleDropsRandomly() {
        List<CollectibleItem> possibleDropItems = new List<CollectibleItem>();
        // A new list is built on each call, so callers may change it freely.
        foreach (Drop drop in DropList.GetLuckyDrops(-1))
        {
            possibleDropItems.Add(drop.ItemDetails);
        }
        return possibleDropItems;
    }

    private ActionParameter getActionParameterByType(string actionType) {
        ActionCollection actionCollection = CharacterManager.Instance.actionCollection;
        // The first parameter whose action name matches wins, and later ones with the same name
        // are ignored.
        return ActionParameterList.Find(ap => actionCollection.GetAction(ap.Id).Name == actionType);
    }
}
