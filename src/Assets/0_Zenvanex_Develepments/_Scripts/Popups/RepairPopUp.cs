/*
 * Places a repair prompt next to a damaged decoration and repairs it for energy. Start takes the
 * target from the popup data and reads the cost from the "RepairEnergyCost" game setting. It then
 * positions the popup above, below or on the target's collider, with an arrow pointing at the
 * target. The fix button checks and deducts energy, plays the particle and "Fix" animation,
 * repairs through DecorationDurability, may throw a lucky drop, and then closes. A failed energy
 * check still closes the popup.
 */
using UnityEngine;
using FluxCore;
using com.calnero.sounds;

public class RepairPopUp : PopUpBase
{
	public class PopUpData : PopUpDataBase {
		public GameObject TargetGameObject;
	}

	public UIButton 	closeButton;
	public UISprite 	upArrow;
	public UISprite 	downArrow;
	public GameObject	targetGO;

	public UILabel 	energyCostLabel;
	public UIButton fixButton;

	int repairEnergyCost;
	
	/// <summary>
	/// Exactly one of the two arrows is visible at a time.
	/// </summary>
	public void ActivateUpArrow (bool activate)
	{
		this.upArrow.gameObject.SetActive(activate);
		this.downArrow.gameObject.SetActive(!activate);
	}

	public void FixButtonClicked()
	{
		DecorationDurability decorResult = targetGO.GetComponent<DecorationDurability>();
		if (decorResult != null)
		{
			DecorationItemController decorationItemController = GetComponent<DecorationItemController>();
			// The component is looked up on this popup's own GameObject, and without it the reason
			// id is 0.
			int scoreReason = decorationItemController != null ? decorationItemController.decorationId : 0;
			// Energy is deducted only when this check passes; otherwise the effect, repair, drop
			// and sound are all skipped.
			if (ManagerBase<ScoreManager>.Instance.CheckEnergyRequirement(this.repairEnergyCost, true, true))
			{
				// Decrease Energy
				ManagerBase<ScoreManager>.Instance.DecreaseScore(ScoreType.Energy, this.repairEnergyCost, 2104310, scoreReason);

				// Fixing particle effect.
				Object fixEffect = Resources.Load("Prefabs/Particles/FixedItemEffect");
				if (fixEffect != null)
				{
					GameObject fixParticle = (GameObject)Instantiate(fixEffect);
					fixParticle.transform.parent = targetGO.transform;
					fixParticle.transform.localPosition = new Vector3(0, 0, 0.3f);
					fixParticle.GetComponent<PlayAndDeleteParticle>().playDelay = 0.9166667f;
				}
				targetGO.GetComponent<Animator>().SetTrigger("Fix");

				// Fix the object
				decorResult.RepairItem();

				// Lucky reward
				Drop luckyDrop = ManagerBase<StorageManager>.Instance.GetLuckyRepairDrop();
				if (luckyDrop != null)
				{
					// Gives a random sideways tilt in [-0.2, 0.2] with mostly upward travel. For x
					// = 0 the unit vector is about (0, 0.958, -0.287), so the velocity passed
					// below is about (0, 172, -52).
					Vector3 direction = new Vector3(UnityEngine.Random.Range(-0.2f, 0.2f), 1f, -0.3f).normalized;
					UIDropFactory.ThrowDrop(luckyDrop, 2104310, 
						scoreReason, 
						decorResult.transform.position,
						direction * 180,
						new Vector2(200, 200)
					);
				}

				SingletonComponent<SoundManager>.Instance.PlaySound("sfx_decorationitem_fix");
			}
		}
		
		ClosePopUpAnimation();
	}
	
	void CloseButtonClicked()
	{
		DestroyPopup();
	}
	
	// Use this for initialization
	void Start () 
	{
		Init();
		
		// The tween plays on the popup itself, and CloseButtonClicked fires only when it finishes.
		closeButton.GetComponent<UIPlayTween>().tweenTarget = gameObject;
		EventDelegate.Add(closeButton.GetComponent<UIPlayTween>().onFinished, this.CloseButtonClicked);

		PopUpData typedPopupData = popUpData as PopUpData;
		if (typedPopupData != null)
		{
			this.targetGO = typedPopupData.TargetGameObject;
		}
		
		if (this.targetGO == null)
		{
			SingletonComponent<LogManager>.Instance.logError("Target GameObject is null");
		}

		this.repairEnergyCost = ManagerBase<GameManager>.Instance.GetGameSettingInt("RepairEnergyCost");

		// Falls back to the first UILabel found among the children.
		if (this.energyCostLabel == null)
			this.energyCostLabel = gameObject.GetComponentInChildren<UILabel>();

		this.energyCostLabel.text = this.repairEnergyCost.ToString();

		
		float yPos;
		
		Vector3 objectSize = targetGO.GetComponent<BoxCollider>().size;
		
		// If the top edge is below 1.15, the popup goes 0.4 above it with the down arrow. For
		// example, y 0.5 and height 0.6 give a top of 0.8 and a yPos of 1.2. Otherwise, if the
		// bottom edge is above 0.3, the popup goes 0.4 below it with the up arrow: y 1.2 and
		// height 0.4 give a bottom of 1.0 and a yPos of 0.6. In any other case it sits at the
		// target's centre.
		if (targetGO.transform.position.y + objectSize.y * 0.5f < 1.15f)
		{
			yPos = targetGO.transform.position.y + objectSize.y * 0.5f + 0.4f;
			ActivateUpArrow(false);
		}
		else if (targetGO.transform.position.y - objectSize.y * 0.5f > 0.3f)
		{
			yPos = targetGO.transform.position.y - objectSize.y * 0.5f - 0.4f;
			ActivateUpArrow(true);
		}
		else
		{
			yPos = targetGO.transform.position.y;
			ActivateUpArrow(true);
		}
		
		// Convert 3D position to NGUI position
		Vector3 coordinates = Util.ConvertCameraPosToAnother(new Vector3(targetGO.transform.position.x, yPos, targetGO.transform.position.z), Camera.main, Util.GetNguiCamera());
		transform.position = new Vector3(coordinates.x, coordinates.y, transform.position.z);
	}
}
