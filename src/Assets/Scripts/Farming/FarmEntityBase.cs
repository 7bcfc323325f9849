using System.Linq;
using System.Collections.Generic;

public abstract class FarmEntityBase : ItemBase
{
    protected FarmEntityType            type;
    protected List<ModelInfoState>      modelInfoStateList;

    public abstract FarmEntityIngameBase addIngameScript(UnityEngine.GameObject go);

    protected FarmEntityBase(FarmEntityData farmEntityData)
    {
        ItemInfo        = farmEntityData.itemInfo;
        type            = farmEntityData.type;
        // The list is sorted by state so that the subclasses' *_MODELINFO_INDEX constants can
        // address models by position. ToList makes a list separate from the data's.
        modelInfoStateList = farmEntityData.modelInfoStateList.OrderBy(x => x.state).ToList();
    }

   /// <summary>
    /// Gets the type of the farm entity.
    /// </summary>
    public virtual FarmEntityType EntityType { get { return type; } }

    /// <summary>
    /// A list of the different models that the farm entity has in different states
    /// </summary>
    public virtual List<ModelInfoState> ModelInfoStateList { get { return modelInfoStateList; } }

    public virtual bool isUnlocked() {
        // The entity is unlocked only when every requirement passes, and with no requirements it
        // returns true. Once the result is false, && skips the remaining CheckRequirement calls.
        return ItemInfo.Requirements.Aggregate(true, (result, next) => result && next.CheckRequirement());
    }
}
