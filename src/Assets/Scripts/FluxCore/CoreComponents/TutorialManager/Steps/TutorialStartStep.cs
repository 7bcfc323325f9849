using UnityEngine;
using FluxCore.DataGenerator;

/// <summary>
/// The first step in every tutorial. Closes the datamanager Transaction buffer not to save unfinished tutorial data. 
/// </summary>
public class TutorialStartStep : ITutorialStep
{
    private bool _isComplete;

    #region ITutorialStep Members

    /// <summary>
    /// Turns data sending off so unfinished tutorial data is not saved; TutorialCompleteStep turns
    /// it back on.
    /// </summary>
    public void Begin()
    {
        Debug.Log("===========Tutorial Started!");
        DataManager.Instance.enableSendData = false;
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
