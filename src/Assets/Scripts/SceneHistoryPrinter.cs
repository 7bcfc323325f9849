/*
 * Logs every scene history entry on one line, then removes itself. It asks GameManager for entries
 * by index 0, 1, 2, … and stops at the first null. The Destroy call removes only this component,
 * not the GameObject.
 */
using UnityEngine;

public class SceneHistoryPrinter : MonoBehaviour
{
	
	// Use this for initialization
	void Start ()
	{
		string historyString = string.Empty;
		int currentSceneHistoryIndex = 0;
		while (true)
		{
			SceneHistory sceneHistory = ManagerBase<GameManager>.Instance.GetPreviousSceneHistory(currentSceneHistoryIndex);
			if (sceneHistory == null)
			{
				break;
			}
			historyString += "[Index: " + currentSceneHistoryIndex + " Scene: " + sceneHistory.SceneName + " Params: " + sceneHistory.SceneParameters.Keys.Count + "] ";
			currentSceneHistoryIndex++;
		}
		Debug.Log(historyString);

		// Destroy(this) removes the component so the log happens once per load.
		Destroy(this);
	}
}
