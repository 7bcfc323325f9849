using com.calnero.managers.rewardManager;
using com.calnero.requirements;
using FluxCore;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Describes one segmented action read from XML: action ids for the entrance, idle and exit phases
/// plus an ordered list of use action ids. Each id is resolved on first access through
/// CharacterManager's action collection, and the resolved IngameAction is cached in a private
/// field.
/// </summary>
public class SegmentedAction
{
    public int Entrance;
    public int Exit;
    public int Id;
    public int Idle;
    public string Name;
    private IngameAction entranceAction;
    private IngameAction exitAction;
    private IngameAction idleAction;
    private List<IngameAction> useActions;

    /// <summary>
    /// Written as UseActions/UseAction elements, and the order here sets the order of UseActions.
    /// </summary>
    [XmlArray("UseActions")]
    [XmlArrayItem("UseAction")]
    public List<int> UseActionIds = new List<int>();

    [XmlIgnore]
    public IngameAction EntranceAction
    {
        get
        {
            // Only non-null results stay cached, so a failed lookup is retried on each read.
            if (entranceAction == null)
            {
                entranceAction = CharacterManager.Instance.actionCollection.GetAction(Entrance);
            }
            return entranceAction;
        }
    }

    [XmlIgnore]
    public IngameAction ExitAction
    {
        get
        {
            if (exitAction == null)
            {
                exitAction = CharacterManager.Instance.actionCollection.GetAction(Exit);
            }
            return exitAction;
        }
    }

    [XmlIgnore]
    public IngameAction IdleAction
    {
        get
        {
            if (idleAction == null)
            {
                idleAction = CharacterManager.Instance.actionCollection.GetAction(Idle);
            }
            return idleAction;
        }
    }

    [XmlIgnore]
    public List<IngameAction> UseActions
    {
        get
        {
            if (useActions == null)
            {
                // The list is built only once, so ids added to UseActionIds later never appear in
                // it, and every GetAction result is added in id order as returned.
                useActions = new List<IngameAction>();
                foreach (var v in UseActionIds)
                {
                    useActions.Add(CharacterManager.Instance.actionCollection.GetAction(v));
                }
            }
            return useActions;
        }
    }
}
