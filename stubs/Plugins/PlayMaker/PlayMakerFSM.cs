// Stand-in for PlayMaker's PlayMakerFSM component (Hutong Games): the state machines drawn in the editor are not
// shipped, so this FSM keeps its name, its variables by name and the events sent to it, and reports the state it is in.
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    private Fsm fsm = new Fsm();

    public Fsm Fsm
    {
        get { return fsm; }
    }

    public string FsmName
    {
        get { return fsm.Name; }
        set { fsm.Name = value; }
    }

    public FsmVariables FsmVariables
    {
        get { return fsm.Variables; }
    }

    public string ActiveStateName
    {
        get { return fsm.ActiveStateName; }
    }

    public void SendEvent(string eventName)
    {
        fsm.Event(eventName);
    }

    public void SetFsmTemplate(FsmTemplate template)
    {
        if (template == null || template.fsm == null)
        {
            return;
        }

        fsm = new Fsm(template.fsm);
    }
}
