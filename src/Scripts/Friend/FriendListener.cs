/*
 * Listens to the friend manager and reports new friends to the task tracker. Start runs Init,
 * waits for the game and custom character managers to activate, then applies the anonymous friend
 * limit from game settings. Subscribe and CancelSubscription add and remove this listener on the
 * friend manager.
 */
using System.Collections;
using UnityEngine;
using FluxCore;
using FluxCore.Social;
using com.calnero.tracer;

public class FriendListener : SubscriberBase , IFriendSubscriber {
	IEnumerator Start()
	{
		Init();

		yield return StartCoroutine(ManagerBase<GameManager>.WaitForActivation());
        yield return StartCoroutine(ManagerBase<CustomEvlevoManager>.WaitForActivation());

		int friendLimit = ManagerBase<GameManager>.Instance.GetGameSettingInt("FriendLimitAnon");
		// A setting of zero or less leaves the friend manager's existing anonymous limit
		// unchanged.
		if (friendLimit > 0)
		{
			SingletonComponent<FriendManager>.Instance.friendLimits[VendorType.Anonymous] = friendLimit;
		}
	}

	#region ISubscriber

	public void CancelSubscription()
	{
		// The guard lets unsubscribing run during shutdown, after the friend manager may already
		// be gone.
		if (SingletonComponent<FriendManager>.IsManagerActive ())
		{
			SingletonComponent<FriendManager>.Instance.RemoveDelegate(this);
		}
	}

	#endregion

	#region IFriendSubscriber implementation

	public void FriendAdded (FriendInfo friendInfo)
	{
		if (friendInfo == null)
		{
			SingletonComponent<LogManager>.Instance.logError("friendInfo cannot be null", LogPriority.Normal, null, null, null);
			return;
		}

		// Three task types are fed for each new friend: a count of one, the friend's id and an
		// entry with no parameters.
		SingletonComponent<com.calnero.tracer.TaskTraceService>.Instance.DataInputForActiveTask (TaskTypes.FriendCount, new string[] { "Amount", "1" });
		SingletonComponent<com.calnero.tracer.TaskTraceService>.Instance.DataInputForActiveTask (TaskTypes.FriendName, new string[] { "FriendName", friendInfo.Id });
		SingletonComponent<com.calnero.tracer.TaskTraceService>.Instance.DataInputForActiveTask (TaskTypes.FriendCountAsc, new string[0]);
	}

	public void FriendRemoved (FriendInfo friendInfo)
	{

	}

	#endregion

	public void Subscribe()
	{
		SingletonComponent<FriendManager>.Instance.AddDelegate(this);
	}
}
