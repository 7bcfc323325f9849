/*
 * Base class for a named cheat that holds its actions in a dictionary keyed by action name.
 * Subclasses fill the dictionary in BuildCheatActions, and DoAction runs one action by name.
 */
using System.Collections.Generic;
using FluxCore;

public abstract class CheatEntityBase
{
    public Dictionary<string, CheatAction> cheatActions;

    protected CheatEntityBase(string cheatName)
    {
        CheatName = cheatName;
        cheatActions = new Dictionary<string, CheatAction>();
        // The dictionary exists before this call, and the call runs before any derived constructor
        // body. Overrides should therefore register actions that read the subclass's fields only
        // when they are invoked.
        BuildCheatActions();
    }

    protected CheatEntityBase(CheatEntityBase cheatEntityBase)
    {
        if (cheatEntityBase != null)
        {
            // This shares the same dictionary instance instead of building a new one. With a null
            // argument, both the actions and the name stay null.
            cheatActions = cheatEntityBase.cheatActions;
            CheatName = cheatEntityBase.CheatName;
        }
    }

    public string CheatName { get; private set; }

    protected abstract void BuildCheatActions();

    public void DoAction(string cheatActionName, string val)
    {
        if (!cheatActions.ContainsKey(cheatActionName))
        {
            LogManager.Instance.logError(new[]{"No such action: ", cheatActionName, " for CheatEntity: ", CheatName}.stringArrayToString());
            return;
        }
        cheatActions[cheatActionName].DoAction(val);
    }
}
