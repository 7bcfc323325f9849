/*
 * UI shown while a tiled item is previewed through its BackgroundGenerator, with OK and Cancel
 * wired in Start. Start hides the inventory UI and turns touch off, and OnDestroy restores both
 * unless isQuiting is set. OK on an affordable trial preview charges the price, grants score and
 * ownership, spawns experience and home value drops, and confirms the item. OK on a non-trial item
 * only confirms it. Cancel reverts the preview.
 */
using System.Linq;
using UnityEngine;
using com.calnero.tracer;

public class TiledItemUI : BaseUI
{
	public BackgroundGenerator bgGenerator;
	public UIButton cancelButton;
	public UIButton okButton;

	public void CancelButtonClicked()
	{
		// Unity defers Destroy to the end of the frame, so the code below still runs with this
		// component's fields.
		Destroy(this.gameObject);
		if (!bgGenerator.isTrial)
		{		
			FluxCore.SingletonComponent<com.calnero.tracer.TaskTraceService>.Instance.DataInputForActiveTask(TaskTypes.BuySingle, new string[]{"DecorativeItem", bgGenerator.tiledItem.ItemInfo.Name});
			ManagerBase<StorageManager>.Instance.AddElementToStorage(bgGenerator.tiledItem.ItemInfo.Id);
		}	
		bgGenerator.ReturnToLastImage();
		CloseDecorationPanel();
	}

	public void CloseDecorationPanel()
	{
		// The decoration panel is tweened back only while the game is in the decoration state.
		if (ManagerBase<GameManager>.Instance.GameState == GameStateKeys.Decoration)
		{
			ManagerBase<UIManager>.Instance.GetPanelByTag("DecorationPanel").GetComponent<TweenPosition>().PlayForward();
		}
		Util.SafetyDestroy(gameObject);
	}

	public void OkButtonClicked()
	{
		bool closePanel = true;
		// isTrial is cleared first, so the preview is treated as confirmed from here on.
		if (bgGenerator.isTrial && ManagerBase<InventoryManager>.Instance.CheckCurrency(bgGenerator.tiledItem.ItemInfo.Price, true))
		{
			bgGenerator.isTrial = false;
			bgGenerator.ConfirmTiledItem();
			int amount = bgGenerator.tiledItem.ItemInfo.Price.Amount;
			com.calnero.xml.Currency price = bgGenerator.tiledItem.ItemInfo.Price;
			int reasonId = 2104000;
			int id = bgGenerator.tiledItem.ItemInfo.Id;
			ManagerBase<InventoryManager>.Instance.DecreaseInventoryItem(price, reasonId, id);
			ManagerBase<ScoreManager>.Instance.AddScore(ScoreType.DecorationValue, amount, 2104000, bgGenerator.tiledItem.ItemInfo.Id);
			FluxCore.SingletonComponent<LogManager>.Instance.logAction(2104000, bgGenerator.tiledItem.ItemInfo.Id, null);
			ManagerBase<HouseManager>.Instance.AddOwnedDecoration(bgGenerator.tiledItem.ItemInfo.Id, ManagerBase<HouseManager>.Instance.GetGeneratedIdCounterString(), 2104000);
			FluxCore.SingletonComponent<TraceService>.Instance.Trace(TraceableActionTypes.Bought, new string[]{"ItemType", "DecorationItem", "ItemName", bgGenerator.tiledItem.ItemInfo.Name});
			FluxCore.SingletonComponent<com.calnero.tracer.TaskTraceService>.Instance.DataInputForActiveTask(TaskTypes.BuyDecorationItems, new string[]{"DecorativeItem", bgGenerator.tiledItem.ItemInfo.Name});
			if (bgGenerator.tiledItem.ItemInfo.Price.CurrencyType == CurrencyTypes.SoftCurrency)
			{
				FluxCore.SingletonComponent<com.calnero.tracer.TaskTraceService>.Instance.DataInputForActiveTask(TaskTypes.BuyItems, new string[]{"StoreName","store.decoration","Amount",bgGenerator.tiledItem.ItemInfo.Price.Amount.ToString()});
			}
			// Joins the values of all RoomName filters with '-', e.g. filters Kitchen and Hall
			// give Kitchen-Hall.
			string[] roomNameArray = (from f in bgGenerator.tiledItem.Filters
			where (f.Type == FilterType.RoomName)
			select f.Value).ToArray<string>();
			FluxCore.SingletonComponent<com.calnero.tracer.TaskTraceService>.Instance.DataInputForActiveTask(TaskTypes.PlaceDecorationItems, new string[]{"RoomName", string.Join("-", roomNameArray)});						
			GameObject floor = null;
			GameObject[] floorTagged = GameObject.FindGameObjectsWithTag("Floor");
			int index = 0;
			// Takes the first object tagged Floor that is also named Floor; the drop spawns at its
			// height plus 0.5 and at the camera's x.
			while (index < floorTagged.Length)
			{
				GameObject tagged = floorTagged[index];
				if (tagged.name == "Floor")
				{
					floor = tagged;
					break;
				}
				index++;
			}
			Vector3 position = new Vector3(Camera.main.transform.position.x, floor.transform.position.y + 0.5f, floor.transform.position.z);
			// Experience is the price in soft currency times the game setting coefficient, rounded
			// up: 155 at 0.1 gives 15.5, so 16.
			int experienceReward = Mathf.CeilToInt((float)ManagerBase<InventoryManager>.Instance.ConvertCurrency(bgGenerator.tiledItem.ItemInfo.Price, CurrencyTypes.SoftCurrency).Amount * ManagerBase<GameManager>.Instance.GetGameSettingFloat("DecorationExperienceRewardCoefficient"));
			// The random up, back and sideways parts are normalized, so the throw always has
			// magnitude 180.
			UnityEngine.Vector3 throwForce = ((((Vector3.up * Random.Range(6f, 8f)) + (Vector3.back * Random.Range(2f, 3f))) + (Vector3.left * Random.Range(-2f, 2f))).normalized * 180f);
			UIDropFactory.ThrowReward(new com.calnero.managers.rewardManager.RewardData((int)RewardType.Experience, 0, experienceReward), 2104000, bgGenerator.tiledItem.ItemInfo.Id, position, throwForce, (Vector2.one * 200f));
			// The home value drop starts at the wallpaper generator's position, moved to the
			// camera's x.
			Vector3 wallPosition = Util.FindBackgroundGenerator(TiledItemType.WallPaper).transform.position;
			wallPosition.x = Camera.main.transform.position.x;
			UIDropFactory.CreateHomeValueDrop(ScoreType.DecorationValue, ManagerBase<InventoryManager>.Instance.ConvertCurrency(bgGenerator.tiledItem.ItemInfo.Price, CurrencyTypes.SoftCurrency).Amount, 2104000, bgGenerator.tiledItem.ItemInfo.Id, wallPosition, true);
		}
		else if (!bgGenerator.isTrial)
		{
			bgGenerator.ConfirmTiledItem();
		}
		else
		{
			// A trial preview the player cannot pay for keeps the panel open.
			closePanel = false;
		}
		if (closePanel)
		{
			CloseDecorationPanel();
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (!isQuiting)
		{
			ManagerBase<UIManager>.Instance.ActivateUI(this.gameObject, null, true, new System.Collections.Generic.List<UITypes> { UITypes.Inventory });
			ManagerBase<TouchManager>.Instance.EnableTouch(true);
		}
	}

	private void Start()
	{
		EventDelegate.Add(okButton.onClick, new EventDelegate.Callback(this.OkButtonClicked));
		EventDelegate.Add(cancelButton.onClick, new EventDelegate.Callback(this.CancelButtonClicked));
		ManagerBase<UIManager>.Instance.ActivateUI(this.gameObject, null, false, new System.Collections.Generic.List<UITypes> { UITypes.Inventory });
		ManagerBase<TouchManager>.Instance.EnableTouch(false);
	}
}
