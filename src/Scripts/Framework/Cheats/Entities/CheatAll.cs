/*
 * Builds an extra "ALL" cheat and puts it at the front of a cheat list. For each action name of
 * the first cheat in the list, the "ALL" cheat runs that action on every cheat in the list at
 * once.
 */
using System.Collections.Generic;

public class CheatAll : CheatEntityBase
{
    private CheatAll(List<CheatEntityBase> relatedCheats) : base("ALL")
    {
        BuildAllCheatActions(relatedCheats);
    }

    public static List<CheatEntityBase> CreateAll(List<CheatEntityBase> givenCheats)
    {
        // The new entry is built before the insert, so its combined actions cover only the given
        // cheats and never call back into themselves.
        givenCheats.Insert(0, new CheatAll(givenCheats));
        return givenCheats;
    }

    protected override void BuildCheatActions()
    {
    }

    private System.Action<string> BuildAllAction(string actionName, List<CheatEntityBase> relatedCheats)
    {
        System.Action<string> allAction = (obj) => { };
        foreach (var cheat in relatedCheats)
        {
            // Every cheat in the list must define each action name taken from the first cheat, or
            // the dictionary indexer throws. The delegates are combined here, once, so cheats
            // added to the list later are not included.
            allAction += cheat.cheatActions[actionName].DoAction;
        }
        return allAction;
    }

    private void BuildAllCheatActions(List<CheatEntityBase> relatedCheats)
    {
        foreach (var cheatActionName in GetCheatActions(relatedCheats))
        {
            // The combined action copies its input validation and default text from the first
            // cheat's action of the same name.
            cheatActions[cheatActionName] = new CheatAction(BuildAllAction(cheatActionName, relatedCheats),
                relatedCheats[0].cheatActions[cheatActionName].InputValidation,
                relatedCheats[0].cheatActions[cheatActionName].InputDefaultValue);
        }
    }

    private List<string> GetCheatActions(List<CheatEntityBase> cheatEntities)
    {
        return cheatEntities.Count > 0
            ? new List<string>(cheatEntities[0].cheatActions.Keys)
            : new List<string>();
    }
}
