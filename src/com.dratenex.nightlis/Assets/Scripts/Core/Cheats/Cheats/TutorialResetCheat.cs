/*
 * Creates one reset cheat per TutorialType value. Resetting marks that tutorial as not done and
 * gives it a fresh queue built from its default steps.
 */
using System;
using System.Collections.Generic;
using FluxCore;

public sealed class TutorialResetCheat : CheatWithTarget<TutorialType>
{
    public TutorialResetCheat(TutorialType tutorialType) : base(tutorialType, tutorialType.ToString()) { }

    protected override void BuildCheatActions()
    {
        cheatActions["Reset"] = new CheatActionWithoutInput((string v) =>
        {
            Tutorial defaultTutorial = TutorialManager.TutorialDefaults[targetObject];

            TutorialManager.Instance.GetTutorial(targetObject).tutorialDone = false;

            // Each default step is reset and enqueued in the defaults' order, and the new queue
            // then replaces the live tutorial's steps.
            Queue<ITutorialStep> tutorialSteps = new Queue<ITutorialStep>();

            foreach (ITutorialStep tutorialStep in defaultTutorial.tutorialSteps)
            {
                tutorialStep.Reset();
                tutorialSteps.Enqueue(tutorialStep);
            }

            TutorialManager.Instance.GetTutorial(targetObject).tutorialSteps = tutorialSteps;
        });
    }

    internal static List<CheatEntityBase> CreateCheatList()
    {
        List<CheatEntityBase> tutorialCheats = new List<CheatEntityBase>();

        // Enum.GetValues yields every declared value, so a new TutorialType gets a cheat without
        // edits here.
        foreach (TutorialType tutorialType in Enum.GetValues(typeof(TutorialType)))
        {
            tutorialCheats.Add(new TutorialResetCheat(tutorialType));
        }

        return tutorialCheats;
    }
}
