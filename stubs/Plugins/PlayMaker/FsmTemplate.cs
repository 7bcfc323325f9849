// Stand-in for PlayMaker's FsmTemplate asset (Hutong Games): a saved FSM that PlayMakerFSM.SetFsmTemplate copies.
using HutongGames.PlayMaker;
using UnityEngine;

public class FsmTemplate : ScriptableObject
{
    public string category;

    public Fsm fsm = new Fsm();
}
