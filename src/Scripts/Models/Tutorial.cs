/*
 * Holds one tutorial's queued steps and runs them one at a time from repeated Update calls. Each
 * Update does one thing. It refreshes the current step and finishes it if complete, or it dequeues
 * and begins the next step, or it marks the tutorial done once the queue is empty. A step
 * completed in one Update is replaced only on the following call. The constructor may mark the
 * tutorial done at once when the app's first-installed version predates MinVersion.
 */
using FluxCore;
using FluxCore.Adaptors;
using FluxCore.DataGenerator;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

public class Tutorial
{
    // variables
    public string name;

    public TutorialType Tname;

    /// <summary>
    /// Steps are consumed by Dequeue, so the queue shrinks as the tutorial runs and cannot be
    /// replayed from this instance.
    /// </summary>
    public Queue<ITutorialStep> tutorialSteps = new Queue<ITutorialStep>();

    [XmlIgnore]
    public ITutorialStep currentTutorialStep;

    [XmlIgnore]
    public bool tutorialDone;

    [XmlIgnore]
    public bool tutorialShown;

    public Version MinVersion;

    // methods
    public Tutorial(TutorialType tName, Queue<ITutorialStep> TutorialSteps, Version minVersion = null)
    {
        // A null minVersion becomes 0.0, which no valid first version is below, so the tutorial
        // stays active.
        if (minVersion == null)
        {
            this.MinVersion = new Version(0, 0);
        }
        else
        {
            this.MinVersion = minVersion;
        }
        name = tName.ToString();
        Tname = tName;
        tutorialSteps = TutorialSteps;
        // Version's string constructor throws if the stored FirstVersion text is not a valid
        // version. For example, a FirstVersion of "1.2" with MinVersion 1.5 gives 1.2 < 1.5, so
        // tutorialDone is set.
        Version firstTime = new Version(SingletonComponent<DataManager>.Instance.GetFluxData<FluxAppInfoData>("AppInfo").FirstVersion);
        if (firstTime < this.MinVersion)
        {
            this.tutorialDone = true;
        }
        else
        {
            tutorialDone = false;
        }

        currentTutorialStep = null;
    }

    public void Update()
    {
        if (HasCurrentStep())
        {
            currentTutorialStep.Refresh();

            if (currentTutorialStep.IsComplete())
            {
                FinishStep();
            }
        }
        else if (HasNextStep())
        {
            StartNextStep();
        }
        else if (!tutorialDone)
        {
            tutorialDone = true;
        }
    }

    /// <summary>
    /// Ends the tutorial immediately. Only an active step gets its Finish call, and queued steps
    /// are left untouched.
    /// </summary>
    public void Finish()
    {
        if (currentTutorialStep != null)
        {
            FinishStep();
        }

        tutorialDone = true;
    }

    private bool HasCurrentStep()
    {
        return currentTutorialStep != null;
    }

    private bool HasNextStep()
    {
        return tutorialSteps.Count > 0;
    }

    private void FinishStep()
    {
        currentTutorialStep.Finish();
        currentTutorialStep = null;
    }

    private void StartNextStep()
    {
        currentTutorialStep = tutorialSteps.Dequeue();
        currentTutorialStep.Begin();
    }
}
