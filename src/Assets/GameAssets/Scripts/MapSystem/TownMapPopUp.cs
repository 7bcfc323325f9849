/*
 * Shows the town map as a popup. Start hides the player character, calls ActivateUI with false and
 * the shared UI type list, and lowers child panel depths by 100. DestroyPopup calls ActivateUI
 * with true and the same list, then shows the character again.
 */
using UnityEngine;
using FluxCore;
using System.Collections.Generic;

public class TownMapPopUp : PopUpBase
{
	public UIButton closeButton;

	readonly List<UITypes> toShowUIList = new List<UITypes> {
		UITypes.Inventory, UITypes.ExperinceMenu, UITypes.QuestButton,
		UITypes.MinigameResultTop, UITypes.MinigameResultTopLeft, UITypes.MinigameResultTopRight
	};

	public void CloseButtonClicked()
	{
		DestroyPopup();
	}

	public override void DestroyPopup()
	{
		ManagerBase<CharacterManager>.Instance.character.SetActive(true);
		ManagerBase<UIManager>.Instance.ActivateUI(this.gameObject, null, true, toShowUIList);
		base.DestroyPopup();
	}

	void OnDestroy()
	{
		base.OnDestroy();
	}

	void Start()
	{
		base.Init();

		ManagerBase<UIManager>.Instance.ActivateUI(this.gameObject, null, false, toShowUIList);

		//Make popup depth below ui
		var uiPanel = GetComponentsInChildren<UIPanel>(true);
		// GetComponentsInChildren with true also returns inactive panels, so panels enabled later
		// keep the lowered depth.
		foreach (var component in uiPanel)
		{
			component.depth -= 100;
		}

		ManagerBase<CharacterManager>.Instance.character.SetActive(false);
	}
}
