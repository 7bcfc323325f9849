// Stand-in for PlayMaker's Fsm (HutongGames.PlayMaker): no states or actions run; it keeps its name, its variables
// and the events it is sent, and stays in its start state until SetState moves it.
using System.Collections.Generic;

namespace HutongGames.PlayMaker
{
    public class Fsm
    {
        // The character, friend and NPC FSMs the game builds from templates all start idle.
        public const string DefaultStartState = "Idle";

        private readonly List<string> sentEvents = new List<string>();

        public Fsm()
        {
            Name = "FSM";
            StartState = DefaultStartState;
            ActiveStateName = StartState;
            Variables = new FsmVariables();
        }

        public Fsm(Fsm source)
        {
            Name = source.Name;
            StartState = source.StartState;
            ActiveStateName = StartState;
            Variables = new FsmVariables(source.Variables);
        }

        public string Name { get; set; }

        public string StartState { get; set; }

        public string ActiveStateName { get; private set; }

        public FsmVariables Variables { get; private set; }

        // The events sent to this FSM, oldest first.
        public List<string> SentEvents
        {
            get { return sentEvents; }
        }

        public void Event(string eventName)
        {
            sentEvents.Add(eventName);
        }

        public void SetState(string stateName)
        {
            ActiveStateName = stateName;
        }
    }
}
