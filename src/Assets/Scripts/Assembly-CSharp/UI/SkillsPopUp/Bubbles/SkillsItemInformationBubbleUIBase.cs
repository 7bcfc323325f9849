/*
 * Base for transient information bubbles in the skills pop-up, of which only one is alive at a
 * time. Create loads the prefab for the requested kind under a parent, or builds a bare fallback
 * object with the matching subclass when the prefab is missing. The static activeSkillBubble is
 * swapped in OnEnable, which destroys any earlier bubble. Disabling, an expired lifespan and
 * explicit calls all lead to DestroyBubble.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class SkillsItemInformationBubbleUIBase : MonoBehaviour
{
	protected enum PrefabType
	{
		DecorationItem,
		MiniGame
	}

	public UILabel informationLabel;

	/// <summary>
	/// The single live bubble, shared by every subclass.
	/// </summary>
	private static SkillsItemInformationBubbleUIBase activeSkillBubble;

	private static Dictionary<PrefabType, string> templatePathes;

	private bool isBeingDestroyed;

	private bool haveLifeSpan;

	private float lifeSpanLeft;

	public LocalizedLabelUI LocalizedLabelUI => informationLabel.GetComponent<LocalizedLabelUI>();

	public float LifeSpanLeft
	{
		get
		{
			return lifeSpanLeft;
		}
		set
		{
			// Assigning a lifespan also arms the countdown in Update. A bubble that is never
			// assigned one stays until something destroys it.
			haveLifeSpan = true;
			lifeSpanLeft = value;
		}
	}

	static SkillsItemInformationBubbleUIBase()
	{
		templatePathes = new Dictionary<PrefabType, string>
		{
			{
				PrefabType.DecorationItem,
				"Prefabs/PopUpParts/SkillsPopUp/Bubbles/SkillsItemBubble_Decoration"
			},
			{
				PrefabType.MiniGame,
				"Prefabs/PopUpParts/SkillsPopUp/Bubbles/SkillsItemBubble_MiniGame"
			}
		};
	}

	public void DestroyBubble()
	{
		// The flag stops a second destroy: Destroy later disables the object, which calls back in
		// through OnDisable.
		if (!isBeingDestroyed)
		{
			if (activeSkillBubble == this)
			{
				activeSkillBubble = null;
			}
			isBeingDestroyed = true;
			Object.Destroy(base.gameObject);
		}
	}

	protected static SkillsItemInformationBubbleUIBase Create(PrefabType prefabType, GameObject parent = null)
	{
		if (!templatePathes.ContainsKey(prefabType))
		{
			FluxCore.SingletonComponent<LogManager>.Instance.logError(FluxCore.FluxUtils.stringArrayToString("Requested type: ", prefabType.ToString(), " doesn't have a prefab path"));
			return null;
		}
		if (parent == null)
		{
			// Without a parent, the bubble goes under the right-side anchor.
			parent = Util.FindAnchor(UIAnchor.Side.Right).gameObject;
		}
		GameObject prefab = Resources.Load<GameObject>(templatePathes[prefabType]);
		GameObject gameObject = prefab != null ? NGUITools.AddChild(parent, prefab) : NGUITools.AddChild(parent);
		// When the prefab is missing, the bubble gets a child UIButton and the component matching
		// prefabType, so the subclass Create methods still find a button and a component of their
		// own type.
		if (prefab == null)
		{
			NGUITools.AddChild(gameObject).AddComponent<UIButton>();
			gameObject.AddComponent((prefabType == PrefabType.MiniGame) ? typeof(SkillsItemInformationBubbleUIMiniGame) : typeof(SkillsItemInformationBubbleUIDecoration));
		}
		return gameObject.GetComponent<SkillsItemInformationBubbleUIBase>();
	}

	protected void DecideOrientation()
	{
		Camera camera = NGUITools.FindCameraForLayer(base.gameObject.layer);
		// A bubble in the left half of the view, viewport x at or below 0.5, is mirrored.
		if (camera.WorldToViewportPoint(base.transform.position).x <= 0.5f)
		{
			MirrorContent();
		}
	}

	private void MirrorContent()
	{
		Transform transform = base.transform;
		Vector3 localScale = transform.localScale;
		// Flips the root horizontally, then flips the first child back, so that child keeps a net
		// scale of +1 while the rest of the bubble appears mirrored.
		localScale.x *= -1f;
		transform.localScale = localScale;
		Transform child = base.transform.GetChild(0);
		Vector3 childScale = child.localScale;
		childScale.x *= -1f;
		child.localScale = childScale;
	}

	private void OnDestroy()
	{
		if (activeSkillBubble == this)
		{
			activeSkillBubble = null;
		}
	}

	private void OnDisable()
	{
		DestroyBubble();
	}

	private void OnEnable()
	{
		if (activeSkillBubble != null)
		{
			// Opening a new bubble closes the one already shown, which keeps at most one on
			// screen.
			activeSkillBubble.DestroyBubble();
		}
		activeSkillBubble = this;
	}

	private void Update()
	{
		if (haveLifeSpan && !isBeingDestroyed)
		{
			// Time.deltaTime counts down in scaled seconds. A lifespan of 5 ends on the first
			// frame after 5 seconds have passed.
			lifeSpanLeft -= Time.deltaTime;
			if (lifeSpanLeft <= 0f)
			{
				DestroyBubble();
			}
		}
	}
}
