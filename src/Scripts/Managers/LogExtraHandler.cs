using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Adds to every action, diff and state the game logs where and when it happened: the scene, the seconds played in this
/// session and the version of the game.
/// </summary>
public class LogExtraHandler
{
    public virtual void AddExtras(LogRecord.Kind kind, Dictionary<string, object> extra)
    {
        if (!extra.ContainsKey("scene"))
        {
            extra["scene"] = SceneManager.GetActiveScene().name;
        }
        extra["sessionTime"] = Mathf.RoundToInt(Time.realtimeSinceStartup);
        extra["appVersion"] = Util.GetApplicationVersion();
    }
}
