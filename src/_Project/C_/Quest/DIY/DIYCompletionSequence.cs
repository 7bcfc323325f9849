/*
 * Plays the finish of a do-it-yourself decoration and swaps it for the completed item. The Start
 * coroutine marks the target as busy, plays a squeeze animation, shows the home-value ribbon,
 * schedules particles at 0.4 s and waits 0.9 s. It then has StorageManager build the completed
 * decoration; the callback moves it into place, re-attaches it if needed, spends the required
 * collectibles and drops home value. Afterwards the old object is destroyed, the room is saved,
 * and three seconds later this sequence object is removed and the ribbon hidden.
 */
using UnityEngine;
using System.Collections;
using FluxCore;
using UI.Ribbon;
using System.Collections.Generic;

public class DIYCompletionSequence : MonoBehaviour {
	public int ReasonId;
	public int ReasonItemId;

	public DecorationItemController targetDIYDecoration;

	IEnumerator Start()
	{
		if (targetDIYDecoration == null)
		{
			// Without a target the sequence ends at once, and this object is not destroyed.
			yield break;
		}
		targetDIYDecoration.isReady = false;
		targetDIYDecoration.GetComponent<Animator>().SetTrigger("SqueezeAnimation");
		HomeValueRibbonUI homeValue = RibbonFactory.GetOrCreateHomeValue();
		homeValue.Show();
		StartCoroutine(StartParticleEffectIn(0.4f));
		yield return new WaitForSeconds(0.9f);

		// The callback runs while the old decoration still exists, so it can copy its position and
		// attachment slot; the old object is destroyed only after this coroutine finishes.
		yield return StartCoroutine(ManagerBase<StorageManager>.Instance.CreateDecoration(targetDIYDecoration.decorationDetails, targetDIYDecoration.generatedId, false, null, delegate (GameObject unlockedDecorationItem)
			{
				unlockedDecorationItem.transform.position = targetDIYDecoration.transform.position;

				DecorationItemController unlockedDIC = unlockedDecorationItem.GetComponent<DecorationItemController>();
				unlockedDIC.isTrialDecoration = false;
				unlockedDIC.isDIYComplete = true;

				DecorationAttachable checkAttach = targetDIYDecoration.gameObject.GetComponent<DecorationAttachable>();

				if(checkAttach!=null && checkAttach.isAttached)
				{
					DecorationAttachable DA = unlockedDecorationItem.GetComponent<DecorationAttachable>();
					// refresh attachpoint for rotated decoration(which goes into different attachpoint room)
					DA.RefreshAttachPoint();
					DA.AttachDecoration(checkAttach.currentSlot, targetDIYDecoration.transform.position);
				}

				//Sessizce Harcayalim heralde
				foreach (var reqItem in targetDIYDecoration.decorationDetails.DoItYourselfRequirementCollectibleItemIds)
				{
					ManagerBase<CollectibleItemManager>.Instance.SubtractPlayerItemQuantityBy(reqItem.ItemId, reqItem.Quantity, ReasonId, ReasonItemId);
				}
				//this should give ALL value drop that the house has not allowed it to receive
				UIDropFactory.CreateHomeValueDrop(ScoreType.DecorationValue, ManagerBase<InventoryManager>.Instance.ConvertCurrency(targetDIYDecoration.decorationDetails.ItemInfo.Price, CurrencyTypes.Home).Amount, ReasonId, ReasonItemId, unlockedDecorationItem.transform.position, true);

				targetDIYDecoration.isReady = true;
				LogManager.Instance.log(FluxUtils.stringArrayToString(new string[]{"DIY Item completed :", unlockedDIC.decorationDetails.ItemInfo.Name}));
			}));
		// The room is saved only after the old decoration is gone and the new one is placed.
		GameObject.DestroyImmediate(targetDIYDecoration.gameObject);
		ManagerBase<HouseManager>.Instance.SaveRoom(true);

		// The ribbon stays visible for three seconds after the save so the value drop can be seen.
		StartCoroutine(Util.CallAfterNSeconds(3.0f, delegate
		{
			GameObject.DestroyImmediate(this.gameObject);
			homeValue.Hide();
		}));
	}

	/// <summary>
	/// Runs at 0.4 s, before the old decoration is destroyed after the 0.9 s wait, so its transform
	/// and mesh can still be read here.
	/// </summary>
	IEnumerator StartParticleEffectIn(float s)
	{
		yield return new WaitForSeconds(s);
		GameObject particlePrefab = Resources.Load<GameObject>("Prefabs/DIY/DIYComplete");
		if (particlePrefab == null)
		{
			yield break;
		}
		GameObject particleEffect = (GameObject.Instantiate(particlePrefab) as GameObject);
		particleEffect.transform.position = targetDIYDecoration.transform.position;
		Vector3 particlePos = particleEffect.transform.position;
		// Moves the effect 0.3 units toward negative z from the decoration's position.
		particlePos.z -= 0.3f;
		particleEffect.transform.position = particlePos;
		ResizeParticleShapeToParentMesh rpstpm = particleEffect.GetComponent<ResizeParticleShapeToParentMesh>();
		if(rpstpm!=null)
		{
			MeshFilter parentMeshFilter = targetDIYDecoration.GetComponent<MeshFilter>();
			if(parentMeshFilter!=null)
			{
				// Sizes the particle shape to the decoration mesh's bounds; a missing component or
				// mesh filter is only logged.
				rpstpm.targetBounds = parentMeshFilter.mesh.bounds;
			}else{
				LogManager.Instance.logError("No MeshFilter on Decoration");
			}
		}else{
			LogManager.Instance.logError("No ResizeParticleShapeToParentMesh script found on decoration");
		}
	}
}
