/*
 * Keeps a linked stack of visited scenes, where each entry points to the one before it and the
 * entry returned by a push or pop is the new top. Depth is the distance from the top, so a push
 * raises the depth of every older entry and a pop lowers it. An entry that reaches maxDepth drops
 * its older link, so nothing deeper than depth 5 stays reachable.
 */
using System.Collections.Generic;

using FluxCore;

public class SceneHistory
{
	public const int maxDepth = 5;

	private SceneHistory previousSceneHistory;

	public int Depth {
		get;
		private set;
	}

	public string SceneName {
		get;
		private set;
	}

	public Dictionary<string, object> SceneParameters {
		get;
		private set;
	}

	public SceneHistory(string sceneName, Dictionary<string, object> sceneParameters)
	{
		this.SceneName = sceneName;
		// Copies the caller's dictionary so later changes to it don't alter this entry.
		this.SceneParameters = new Dictionary<string, object>(sceneParameters);
		this.Depth = 0;
	}

	public SceneHistory()
	{
		this.SceneName = "3DRoom";
		this.SceneParameters = new Dictionary<string, object>();
		this.Depth = 0;
	}

	/// <summary>
	/// Walks toward older entries until Depth equals targetDepth; returns null if the chain ends
	/// first, e.g. asking for 7 on a chain that stops at 5.
	/// </summary>
	public SceneHistory GetSceneHistoryWithDepth(int targetDepth)
	{
		if (this.Depth == targetDepth)
			return this;

		if (this.IsLastHistory())
			return null;

		return this.previousSceneHistory.GetSceneHistoryWithDepth(targetDepth);
	}

	public bool IsVisitMode()
	{
		return SceneParameters.ContainsKey("Visit");
	}

    /// <summary>
    /// Called on the current top: unlinks and returns the previous entry as the new top, with every
    /// remaining depth lowered by one; a lone entry logs an error and returns null instead.
    /// </summary>
    public SceneHistory PopSceneHistory()
    {
        if (IsLastHistory())
        {
            SingletonComponent<LogManager>.Instance.logError("Can't pop last scene on history", LogPriority.Critical, null, null);
            return null;
        }

        SceneHistory temp = previousSceneHistory;
        previousSceneHistory = null;
        temp.DecreaseDepthRecursively();
        return temp;
    }

    /// <summary>
    /// Links the given entry above this one and returns it as the new top; its own Depth is left
    /// unchanged, so a fresh entry at 0 is expected.
    /// </summary>
    public SceneHistory PushSceneHistory(SceneHistory toPushSceneHistory)
    {
        toPushSceneHistory.previousSceneHistory = this;
        IncreaseDepthRecursively();
        return toPushSceneHistory;
    }

    public SceneHistory PushSceneHistory(string sceneName, Dictionary<string, object> sceneParameters)
	{
		return PushSceneHistory(new SceneHistory(sceneName, sceneParameters));
	}

	private void DecreaseDepthRecursively()
	{
		this.Depth--;

		if (this.Depth < 0)
            SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new string[] {
                "This should not happen. Depth: ",
                Depth.ToString()
            }), LogPriority.Critical, null, null);

		if (!this.IsLastHistory())
			this.previousSceneHistory.DecreaseDepthRecursively();
	}

	private void IncreaseDepthRecursively()
	{
		this.Depth++;
		
		// Example: the entry going from 4 to 5 drops its older link, cutting off the entry that
		// was at 5.
		if (this.Depth >= SceneHistory.maxDepth)
			this.previousSceneHistory = null;

		if (!this.IsLastHistory())
			this.previousSceneHistory.IncreaseDepthRecursively();
	}

	private bool IsLastHistory()
	{
		return (this.previousSceneHistory == null);
	}
}
