/*
 * Describes one popup request: its name, priority, data, a pre-process callback and whether to
 * auto-hide the UI. CompareTo sorts higher priorities first, and among equal priorities the
 * later-created meta first. A null argument sorts before a meta, and any other type throws.
 */
using System;
using UnityEngine;

public class PopUpMeta:IComparable
{
    public const int PriorityDownloadNeeded = 10000; // Most prior
    public const int PriorityPaymentResult = 500;
    public const int PriorityMidLevelUp = 400;
    public const int PrioritySkillUp = 300;
    public const int PriorityLevelUp = 200;
    public const int PriorityQuestComplete = 100;
    public const int PriorityMgNeedLow = -50;
    public const int PriorityMgReplay = -100;
    public const int PriorityMgTutorial = -125;
    public const int PriorityMgMenu = -150;

    public string PopUpName;
    public int Priority;
    public PopUpDataBase Data;
    public Action<GameObject> PreProcess;
    public bool AutoHideUi = true;

    /// <summary>
    /// Captured from Time.time when the meta is constructed, and used as the tie-breaker.
    /// </summary>
    private readonly float creationTime = Time.time;

	public int CompareTo(object obj)
	{
		if (obj == null)
		{
			return 1;
		}

		var otherMeta = obj as PopUpMeta;
		if (otherMeta != null)
		{
		    if (otherMeta.Priority != this.Priority)
		    {
		        // Reversed comparison: priority 500 against 100 gives -1, so 500 sorts first.
		        return otherMeta.Priority.CompareTo(this.Priority);
		    }
		    // Reversed as well: for equal priority, the meta created later sorts first.
		    return otherMeta.creationTime.CompareTo(this.creationTime);
		}

	    throw new ArgumentException("Object is not an Item");
	}
}
