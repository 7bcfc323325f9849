/*
 * Hides its GameObject at start unless the game runs as a debug build.
 */
using com.calnero.xml;
using UnityEngine;

public class DebugModeUI : BaseUI
{
	public DebugModeUI()
	{
	}

	private void Start()
	{
		if (!ManagerBase<GameManager>.Instance.IsDebugBuild)
		{
			base.gameObject.SetActive(false);
		}
	}
}
