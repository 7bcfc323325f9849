/*
 * Builds an experience info bubble as a child of this button when the player is below the maximum
 * level. With no bubble of its own showing, it adds a progress bubble. If its own progress bubble
 * is showing, that bubble's duration is set to zero. If its own bubble shows something else, a
 * next-level bubble is added.
 */
using UnityEngine;

public class LevelDisplayButtonUI : BaseUI
{
	public GameObject InformationBubble;
	/// <summary>
	/// Pairs of placeholder name then value for SetTextTo. Only the odd slots are written, and only
	/// just before use, so slots from an earlier click keep their old values.
	/// </summary>
	private readonly string[] replacement = new string[] 
	{
		"Current", "", 
		"Total", "", 
		"Required", "", 
		"NextLevel", "",
	}; 
		
	public void ButtonClicked()
	{
		if (!LevelManager.Instance.HasReachedMaxLevel())
		{
			GameObject gui = GameObject.FindGameObjectWithTag("GUICamera");
			if(gui == null)
				return;
			Camera cam = gui.GetComponent<Camera>();
			// Flips to -1 when the button lies in the right half of the GUI camera's screen, so
			// the bubble body shifts the other way.
			int mult = 1;
			if(cam.WorldToScreenPoint(transform.position).x > cam.pixelWidth / 2)
				mult *= -1;
			
			if(OneLineInfoBubble.activeOneLineBubble != null && OneLineInfoBubble.activeOneLineBubble.transform.parent == this.transform)
			{
				if(OneLineInfoBubble.activeOneLineBubble.information.localizationKey == "ui.menu.information.experience.progress")
				{
					OneLineInfoBubble.activeOneLineBubble.SetDuration(0.0f);
				}
				else
				{
					// Experience still needed. For example, a next-level threshold of 500 with 420
					// earned gives 80.
					replacement[5] = (LevelManager.Instance.GetLevelExperience(LevelManager.Instance.Level + 1) - LevelManager.Instance.Experience).ToString();
					replacement[7] = (LevelManager.Instance.Level + 1).ToString();
					var bubble = NGUITools.AddChild(gameObject, InformationBubble).GetComponent<OneLineInfoBubble>();
					bubble.SetTextTo("ui.menu.information.experience.nextlevel", replacement);
					bubble.PointTo(Vector3.zero, OneLineInfoBubble.InfoBubbleDirection.Down);
					bubble.ShiftBodyBy(0.3f * mult);
				}
			}
			else
			{
				// The values are relative to the current level's threshold. For example,
				// thresholds of 300 and 500 with 420 experience give "120" and "200".
				var current = LevelManager.Instance.GetLevelExperience(LevelManager.Instance.Level);
				var require = LevelManager.Instance.GetLevelExperience(LevelManager.Instance.Level + 1);
				replacement[1] = (LevelManager.Instance.Experience - current).ToString();
				replacement[3] = (require - current).ToString();
				var bubble = NGUITools.AddChild(gameObject, InformationBubble).GetComponent<OneLineInfoBubble>();
				bubble.SetTextTo("ui.menu.information.experience.progress", replacement);
				bubble.PointTo(Vector3.zero, OneLineInfoBubble.InfoBubbleDirection.Down);	
				bubble.ShiftBodyBy(0.2f * mult); 
			}
		}
	}

}
