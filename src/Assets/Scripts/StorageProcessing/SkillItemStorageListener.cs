/*
 * Links storage and house events to active skill items. Start waits for HouseManager to activate
 * before asking SkillManager to check activation for each active room. An item moved into storage
 * saves its cooldown and one taken out restores it. A bought decoration creates an active skill
 * item, while any other refresh removes the existing one.
 */
using FluxCore;
using System.Collections;

public class SkillItemStorageListener : SubscriberBase, IStorageSubscriber, IOwnedDecorationSubscriber
{
	private IEnumerator Start()
	{
		Init();
		// activeRooms is read only after activation has finished.
		yield return StartCoroutine(HouseManager.WaitForActivation(null));
		foreach (Room item in HouseManager.Instance.activeRooms)
		{
			SkillManager.Instance.CheckSkillItemActivationForRoom(item);
		}
	}

	public void CancelSubscription()
	{
		if (StorageManager.IsManagerActive())
		{
			StorageManager.Instance.RemoveDelegate(this);
		}

		if (HouseManager.IsManagerActive())
		{
			// The cast selects the IOwnedDecorationSubscriber overload of RemoveDelegate.
			HouseManager.Instance.RemoveDelegate((IOwnedDecorationSubscriber)this);
		}
	}

	public void Subscribe()
	{
		StorageManager.Instance.AddDelegate(this);
		HouseManager.Instance.AddDelegate((IOwnedDecorationSubscriber)this);
	}

	public void StorageElementAdded(StorageElement sElement)
	{
		if (sElement == null)
		{
			// A null element is only logged.
			LogManager.Instance.logError("sElement cannot be null");
		}
		else if (SkillManager.Instance.IsSkillItem(sElement.ItemId))
		{
			// The string id is parsed with int.Parse, which throws if it is not numeric, and an
			// unknown id is ignored.
			var activeSkillItem = SkillManager.Instance.GetActiveSkillItemsByGeneratedId(int.Parse(sElement.GeneratedId));
			if (activeSkillItem != null)
			{
				activeSkillItem.PutInStorage();
			}
		}
	}

	public void StorageElementRemoved(StorageElement sElement)
	{
		if (sElement == null)
		{
			LogManager.Instance.logError("sElement cannot be null");
		}
		else if (SkillManager.Instance.IsSkillItem(sElement.ItemId))
		{
			var activeSkillItem = SkillManager.Instance.GetActiveSkillItemsByGeneratedId(int.Parse(sElement.GeneratedId));
			if (activeSkillItem != null)
			{
				activeSkillItem.TakeFromStorage();
			}
		}
	}

	public void StorageElementRepaired(StorageElement sElement)
	{
	}

	public void OwnedDecorationRefreshed(int decorationId, int generatedId, bool isBought)
	{
		SkillItem skillItem = SkillManager.Instance.GetSkillItemByDecorationId(decorationId);
		// Decorations that are not skill items are ignored.
		if (skillItem == null)
		{
			return;
		}

		if (isBought)
		{
			SkillManager.Instance.AddActiveSkillItem(skillItem, generatedId);
		}
		else
		{
			ActiveSkillItem activeSkillItem = SkillManager.Instance.GetActiveSkillItemsByGeneratedId(generatedId);
			if (activeSkillItem != null)
			{
				// Removal happens only if an active item with this generated id exists.
				SkillManager.Instance.RemoveActiveSkillItem(activeSkillItem);
			}
		}
	}
}
