/*
 * A list button that plays one character animation, or plays every animation in the collection
 * when its name is "All". Start labels the button with animName and wires its click to
 * PlayAnimation, so animName must be assigned before Start runs.
 */
#region


#endregion

public class AnimationButton : BaseUI
{
	/// <summary>
	///   Name of the animation
	/// </summary>
	public string animName;

	#region Static Methods

	private static DynamicAnimationController GetAnimController()
	{
		DynamicAnimationController animController = null;
		var character = CharacterManager.Instance.character;
		if (character != null)
		{
			animController = character.GetComponent<DynamicAnimationController>();
		}
		return animController;
	}

	#endregion

	#region Methods

	/// <summary>
	///   For button ui event
	/// </summary>
	public void PlayAnimation()
	{
		var charController = GetAnimController();
		// The "All" entry plays the whole collection in list order and skips the FSM events and
		// the touch and menu locking used for single animations.
		if (animName == "All")
		{
			charController.PlayAnimations(
				CharacterManager.Instance.animInfoCollection.AnimationList.ConvertAll(c => c.Name).ToArray());
		}
		else
		{
			CharacterManager.Instance.character.GetPlayMakerFsm("CharacterFSM").SendEvent("AnimationCheatStarted");
			TouchManager.Instance.EnableTouch(false);
			UIManager.Instance.LockAllMenu();
			// Touch and menus stay locked until the completion delegate runs, which unlocks them
			// and sends the finished event to the character's FSM.
			charController.PlayAnimation(animName,
				delegate
				{
					CharacterManager.Instance.character.GetPlayMakerFsm("CharacterFSM").SendEvent
						("AnimationCheatFinished");
					TouchManager.Instance.EnableTouch(true);
					UIManager.Instance.UnlockAllMenu();
				});
		}
	}

	#endregion

	#region Messages

	private void Start()
	{
		gameObject.GetComponentInChildren<UILabel>().text = animName;
		EventDelegate.Add(GetComponent<UIButton>().onClick, PlayAnimation);
	}

	#endregion
}
