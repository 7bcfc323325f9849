/*
 * Shows the player's level, or one below or above it per levelType, as text once in Start; it does
 * not follow later level changes.
 */
using UnityEngine;

public class ShowLevel : BaseUI
{
	public enum LevelType
	{
		Prev = 0,
		Current = 1,
		Next = 2
	}

	public UILabel levelDisplayLabel;

	public LevelType levelType;

	private void Start()
	{
		Init();
		if (levelDisplayLabel == null)
		{
			levelDisplayLabel = base.gameObject.GetComponentInChildren<UILabel>();
		}
		int level = ManagerBase<LevelManager>.Instance.Level;
		switch (levelType)
		{
		case LevelType.Prev:
			level--;
			break;
		case LevelType.Next:
			level++;
			break;
		}
		levelDisplayLabel.text = level.ToString();
	}
}
