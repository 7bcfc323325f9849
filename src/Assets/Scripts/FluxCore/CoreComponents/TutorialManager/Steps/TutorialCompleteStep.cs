using UnityEngine;
using FluxCore.DataGenerator;

/// <summary>
/// The last step in every tutorial. Enables sending data through the datamanager again.
/// </summary>
public class TutorialCompleteStep : ITutorialStep
{
    private bool _isComplete;

    #region ITutorialStep Members

    /// <summary>
    /// Turns data sending back on, undoing TutorialStartStep, and completes in the same call.
    /// </summary>
    public void Begin()
    {
        Debug.Log("===========Tutorial Complete!");
        DataManager.Instance.enableSendData = true;
        _isComplete = true;
    }

    public void Finish()
    {
    }

    public bool IsComplete()
    {
        return _isComplete;
    }

    public void Refresh()
    {
    }

    public void Reset()
    {
        _isComplete = false;
    }
    #endregion
}
