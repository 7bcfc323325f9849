/*
 * Builds the on-screen drop icons that fly from where a reward appears to its HUD target. Each
 * Create overload spawns a pooled drop prefab under the center anchor, parks it off screen, sets
 * its sprite and callbacks, then calls ReInitialize(1), so the control starts one frame later,
 * after callers have chained SetSize, SetPosition or SetFollowObject onto the returned instance.
 * Reward-based overloads commit the reward to player data at once and submit it from onUIReached
 * when the icon lands or is recycled. The Throw helpers attach a drop to an invisible physics body
 * pushed by a force, and the group helpers throw several icons for one or more rewards.
 */
using com.calnero.managers.rewardManager;
using com.calnero.sounds;
using com.calnero.xml;
using FluxCore;
using System;
using System.Collections.Generic;
using UnityEngine;

public static class UIDropFactory
{
    public enum Type
    {
        SpriteOnly,
        SpriteWithLabel
    }

    /// <summary>
    /// Loaded once in the static constructor; a missing resource leaves a null entry, which several
    /// methods check to fall back or return null.
    /// </summary>
    private static readonly Dictionary<Type, GameObject> typeToPrefab;

    private static readonly SpritePath HomeValueSpritePath = new SpritePath("DropThumbnails", "reward_homevalue");

    static UIDropFactory()
    {
        typeToPrefab = new Dictionary<Type, GameObject>
        {
            {Type.SpriteOnly, Resources.Load<GameObject>("Drops/UIDrop")},
            {Type.SpriteWithLabel, Resources.Load<GameObject>("Drops/UIDropWithLabel")}
        };
    }

    /// <summary>
    /// The reward is committed before anything is spawned, so the commit happens even when the
    /// prefab check below returns null; the matching SubmitReward runs only from onUIReached.
    /// </summary>
    public static UIDropControl Create(RewardData reward, int reasonId = 0, int reasonItemId = 0)
    {
        if (reward == null)
        {
            SingletonComponent<LogManager>.Instance.logError("Given reward is null",
                LogPriority.HIGH, "UIDropFactory", "Create");

            return null;
        }

        // add reward to player data
        SingletonComponent<RewardManager>.Instance.CommitReward(reward, reasonId, reasonItemId, true);
        if (typeToPrefab[Type.SpriteOnly] == null)
            return null;

        // get target destination
        GameObject target = ((RewardType)reward.Type).GetRewardTarget();

        // instantiate reward
        var go = ObjectPool.Spawn(Resources.Load<GameObject>("Drops/UIDrop") , Util.FindAnchor(UIAnchor.Side.Center).gameObject.transform);
        go.transform.localScale = Vector3.one;
        UIDropControl createdUIDrop = go.GetComponent<UIDropControl>();

        // set starting position off screen
        createdUIDrop.transform.position = Vector3.one * -1000f;

        var spriteList = createdUIDrop.GetComponentInChildren<UISprite>();

        createdUIDrop.onCollectSfx = ((RewardType) reward.Type).GetOnCollectSfxKey();

        // Skill rewards have no fixed target: it is cleared here and set inside onCollected, which
        // FlyToUI invokes before checking finalUIDestination, so the icon flies to the skill's
        // ribbon, obtained or created on demand. The ribbon keeps the drop as a client until the
        // icon lands.
        if (reward.Type == (int) RewardType.Skill)
        {
            target = null;
            createdUIDrop.onCollected += self =>
            {
                SkillRibbonUI targetRibbon = RibbonFactory.GetOrCreateSkill(ManagerBase<SkillManager>.Instance.GetSkillContainer().GetSkill(reward.SubType));
                targetRibbon.AddClient(createdUIDrop.gameObject);
                createdUIDrop.onUIReached += () =>
                {
                    targetRibbon.RemoveClient(createdUIDrop.gameObject);
                };
                createdUIDrop.finalUIDestination = targetRibbon.icon.gameObject;
            };
        }
        else if (target == null)
        {
            SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new[] { "Couldn't find target destination for reward ", reward.Type.ToString() }), LogPriority.HIGH, "UIDropFactory", "Create");
        }

        createdUIDrop.finalUIDestination = target;

        createdUIDrop.onUIReached += () =>
        {
            // add reward to player data
            SingletonComponent<RewardManager>.Instance.SubmitReward(reward, reasonId, reasonItemId);
        };

        // The sprite comes from the reward's own sprite path.
        ManagerBase<AtlasManager>.Instance.SetSprite( spriteList, reward.GetSpritePath());

        createdUIDrop.ReInitialize(1);

        return createdUIDrop;
    }

    /// <summary>
    /// Visual-only overload: spawns the prefab for the given type and sets the sprite, with no
    /// reward committed or submitted, so callers attach their own onUIReached.
    /// </summary>
    public static UIDropControl Create(SpritePath spritePath, Type type = Type.SpriteOnly)
    {
        if (spritePath == null)
        {
            SingletonComponent<LogManager>.Instance.logError("Given SpritePath is null",
                LogPriority.HIGH, "UIDropFactory", "Create");

            return null;
        }

        var go = ObjectPool.Spawn(typeToPrefab[type], Util.FindAnchor(UIAnchor.Side.Center).gameObject.transform);
        go.transform.localScale = Vector3.one;

        var createdUIDrop = go.GetComponent<UIDropControl>();

        // set starting position off screen
        createdUIDrop.transform.position = Vector3.one * -1000f;

        var spriteList = createdUIDrop.GetComponentInChildren<UISprite>();

        ManagerBase<AtlasManager>.Instance.SetSprite( spriteList, spritePath);

        createdUIDrop.ReInitialize(1);

        return createdUIDrop;
    }

    /// <summary>
    /// Collectible overload: the drop is wrapped as a quantity-1 Collectible reward, committed now
    /// and submitted when the icon lands.
    /// </summary>
    public static UIDropControl Create(Drop drop, int reasonId = 0, int reasonItemId = 0)
    {
        if (drop == null)
        {
            SingletonComponent<LogManager>.Instance.logError("Given drop is null",
                LogPriority.HIGH, "UIDropFactory", "Create");

            return null;
        }

        // add reward to player data
        var reward = new RewardData((int)RewardType.Collectible, drop.Id, 1);

        SingletonComponent<RewardManager>.Instance.CommitReward(reward, reasonId, reasonItemId, true);
        if (typeToPrefab[Type.SpriteOnly] == null)
            return null;

        // instantiate reward
        var go = ObjectPool.Spawn(Resources.Load<GameObject>("Drops/UIDrop") , Util.FindAnchor(UIAnchor.Side.Center).gameObject.transform);
        go.transform.localScale = Vector3.one;

        UIDropControl createdUIDrop = go.GetComponent<UIDropControl>();

        // set starting position off screen
        createdUIDrop.transform.position = Vector3.one * -1000f;

        // ItemDetails loads the item through CollectibleItemManager on first access and caches it
        // on the Drop.
        ManagerBase<AtlasManager>.Instance.SetSprite( createdUIDrop.GetComponentInChildren<UISprite>(), drop.ItemDetails.ItemInfo.Thumbnail);

        createdUIDrop.onUIReached += () =>
        {
            // add reward to player data
            SingletonComponent<RewardManager>.Instance.SubmitReward(reward, reasonId, reasonItemId);
        };

        // A shine particle follows the icon while it waits to be collected and is destroyed in the
        // onCollected handler below.
        FollowParticle followParticle = createdUIDrop.
            gameObject.
            AddChild("Prefabs/Particles/DropShineEffect").
            GetComponent<FollowParticle>();
        followParticle.target = createdUIDrop.gameObject;

        createdUIDrop.onCollected += selfUIDropControl =>
        {
            RibbonUIBase targetRibbon;
            // If the ribbon can't be obtained, the handler returns without setting a destination;
            // FlyToUI then finds finalUIDestination null, logs and recycles the icon, and
            // recycling still fires onUIReached, so the reward is submitted anyway.
            try
            {
                targetRibbon = RibbonFactory.GetOrCreate(ManagerBase<CollectibleItemManager>.Instance.GetItem(drop.Id));
            }
            catch
            {
                return;
            }

            targetRibbon.AddClient(createdUIDrop.gameObject);
            createdUIDrop.onUIReached += () =>
            {
                targetRibbon.RemoveClient(createdUIDrop.gameObject);
            };
            createdUIDrop.finalUIDestination = targetRibbon.icon.gameObject;

            if (followParticle != null)
            {
                GameObject.Destroy(followParticle.gameObject);
            }
        };

        createdUIDrop.onCollectSfx = createdUIDrop.onStartSfx = "sfx_drop_collectibleitem_collect";
        createdUIDrop.onStartSfx = "sfx_drop_collectibleitem_appear";

        createdUIDrop.ReInitialize(1);
		
        return createdUIDrop;
    }

    /// <summary>
    /// Score drop for home value. Without the labeled prefab the score is added immediately and
    /// null is returned; otherwise the score is added only when the icon reaches the home-value
    /// ribbon, which is then notified through OnReached.
    /// </summary>
    public static UIDropControl CreateHomeValueDrop(ScoreType type, int amount, int reasonId, int reasonItemId, Vector3 startPosition, bool isWorldPosition = false)
    {
        if (typeToPrefab[Type.SpriteWithLabel] == null)
        {
            ManagerBase<ScoreManager>.Instance.AddScore(type, amount, reasonId, reasonItemId);
            return null;
        }
        // Fixed 200x200 size; with isWorldPosition the start point is mapped through the main
        // camera's viewport into UI space by SetPosition.
        var createdUIDrop = Create(HomeValueSpritePath, Type.SpriteWithLabel).
            SetSize(Vector2.one * 200).
            SetPosition(startPosition, isWorldPosition);

        var ribbon = RibbonFactory.GetOrCreateHomeValue();

        createdUIDrop.finalUIDestination = ribbon.Target;
        // Always passes through the right-hand viewport point, and zoomIn makes the icon grow
        // first and shrink only to half size instead of to zero.
        createdUIDrop.passBy = UIDropControl.PassBy.Right;
        createdUIDrop.zoomIn = true;

        createdUIDrop.onUIReached += () =>
        {
            ManagerBase<ScoreManager>.Instance.AddScore(type, amount, reasonId, reasonItemId);
            ribbon.OnReached();
        };

        var label = createdUIDrop.GetComponentInChildren<UILabel>();
        // The label shows the amount with its sign, drawn white with a black effect color and no
        // gradient.
        label.text = amount.ToSignedString();
        label.color = Color.white;
        label.applyGradient = false;
        label.effectColor = Color.black;

        return createdUIDrop;
    }
	
	/// <summary>
	/// Need icon built on the labeled prefab, with the spawned scale multiplied by scale and the
	/// label given a gradient and an eight-direction outline; the label text is left for the
	/// caller.
	/// </summary>
	public static UIDropControl CreateNeedUiDrop(int needId, float scale = 1f)
	{
        var createdUIDrop = Create(Util.GetNeedSprite(needId), Type.SpriteWithLabel);

        createdUIDrop.transform.localScale = createdUIDrop.transform.localScale * scale;

		UILabel label = createdUIDrop.GetComponentInChildren<UILabel>();
        label.color = Color.white;
        label.applyGradient = true;
        label.effectStyle = UILabel.Effect.Outline8;
        label.effectDistance = Vector2.one * 6f;

		Color topColor;
		ColorUtility.TryParseHtmlString("#7AF85DFF", out topColor);
		Color bottomColor;
		ColorUtility.TryParseHtmlString("#16B80EFF", out bottomColor);
		Color outlineColor;
		ColorUtility.TryParseHtmlString("#0C2D05FF", out outlineColor);

		label.gradientTop = topColor;
		label.gradientBottom = bottomColor;
		label.effectColor = outlineColor;

		return createdUIDrop;
	}

    /// <summary>
    /// Reward drop placed at a UI-space point with a given sprite size. Without the prefab it calls
    /// Create, which still commits the reward and then returns null, so nothing is chained onto a
    /// null result.
    /// </summary>
    public static UIDropControl CreateRewardAtUiPosition(RewardData reward, int reasonId, int reasonItemId, Vector3 startUIPosition, Vector2 createdSpriteSize)
    {
        if (typeToPrefab[Type.SpriteOnly] == null)
            return Create(reward, reasonId, reasonItemId);
        return Create(reward, reasonId, reasonItemId).
            SetSize(createdSpriteSize).
            SetPosition(startUIPosition);
    }

    /// <summary>
    /// Spawns an invisible physics body at startPosition, pushes it with throwForce and makes the
    /// drop follow it; if the body provides ICanProvideActionDone, the icon follows until that
    /// event and then waits waitDuration before flying. Without the InvisibleDrop resource the drop
    /// is created unattached.
    /// </summary>
    public static UIDropControl ThrowDrop(Drop drop, int reasonId, int reasonItemId, Vector3 startPosition, Vector3 throwForce, Vector2 createdSpriteSize)
    {
        GameObject invisibleDrop = Resources.Load<GameObject>("Drops/InvisibleDrop");
        if (invisibleDrop == null)
            return Create(drop, reasonId, reasonItemId);
        GameObject invisibleRigidbody = GameObject.Instantiate(invisibleDrop);

        invisibleRigidbody.transform.position = startPosition;
        invisibleRigidbody.GetComponent<Rigidbody>().AddForce(throwForce);

        return Create(drop, reasonId, reasonItemId).
            SetFollowObject(invisibleRigidbody).
            SetSize(createdSpriteSize);
    }

    /// <summary>
    /// Same flow as ThrowDrop, for a RewardData instead of a Drop.
    /// </summary>
    public static UIDropControl ThrowReward(RewardData reward, int reasonId, int reasonItemId, Vector3 startPosition, Vector3 throwForce, Vector2 createdSpriteSize)
    {
        GameObject invisibleDrop = Resources.Load<GameObject>("Drops/InvisibleDrop");
        if (invisibleDrop == null)
            return Create(reward, reasonId, reasonItemId);
        var invisibleRigidbody = GameObject.Instantiate(invisibleDrop);

        invisibleRigidbody.transform.position = startPosition;
        invisibleRigidbody.GetComponent<Rigidbody>().AddForce(throwForce);

        return Create(reward, reasonId, reasonItemId).
            SetFollowObject(invisibleRigidbody).
            SetSize(createdSpriteSize);
    }

    /// <summary>
    /// Fans the rewards out around one shared throw direction, mostly up with some backward tilt,
    /// chosen randomly per call, turning each reward 40 degrees further about the Y axis. Example:
    /// 3 rewards start at -(3/2)*40 = -60 degrees, then -20 and 20.
    /// </summary>
    public static void ThrowRewardAsGroup(List<RewardData> rewards, int reasonId, int reasonItemId, Vector3 startPosition)
    {
        if (rewards == null)
        {
            SingletonComponent<LogManager>.Instance.logError("rewards cannot be null", LogPriority.HIGH, "UIDropFactory",
                "ThrowRewardAsGroup");
            return;
        }

        var prefferedDir = (Vector3.up * UnityEngine.Random.Range(6f, 8f) + Vector3.back * UnityEngine.Random.Range(2f, 3f)).normalized;

        var groupCount = rewards.Count;
        float degreeStep = 40f;

        float currentRotationAngle = ((float)groupCount / 2) * degreeStep * -1;

        foreach (var reward in rewards)
        {
            // Each reward throws GetToCreateRewardObjectQuantity icons of size 200 with a force
            // magnitude of 170 to 190, each icon jittered by up to 15 degrees about Y and by 0.9
            // to 1.1 in force.
            ThrowRewardAsGroup(reward, reasonId, reasonItemId, startPosition, Quaternion.Euler( 0, currentRotationAngle, 0) *(prefferedDir * UnityEngine.Random.Range(170f, 190f)), Vector2.one * 200, reward.GetToCreateRewardObjectQuantity(), Vector3.up * 15f, Vector3.down * 15f, 1.1f, 0.9f);

            currentRotationAngle += degreeStep;
        }
    }

    /// <summary>
    /// Throws groupSize icons for one reward. Only the first carries the real reward; the rest use
    /// a copy with amount 0, so the full value is committed and submitted once while the extra
    /// icons are decoration. Every icon gets its own random rotation inside the min and max angle
    /// noise and its own force scale.
    /// </summary>
    public static List<UIDropControl> ThrowRewardAsGroup(RewardData reward, int reasonId, int reasonItemId, Vector3 startPosition,
        Vector3 throwForce, Vector2 createdSpriteSize, int groupSize, Vector3 maxAngleNoise = default(Vector3), Vector3 minAngleNoise = default(Vector3),
        float maxForceNoise = 1f, float minForceNoise = 1f)
    {
        // Zero or negative sizes are logged and yield null instead of an empty list.
        if (groupSize <= 0)
        {
            SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new[] { "Can't ThrowRewardAsGroup with groupSize: ", groupSize.ToString() }), LogPriority.HIGH, "UIDropFactory",
                "ThrowRewardAsGroup");
            return null;
        }

        var createdDropVisuals = new List<UIDropControl>();

        createdDropVisuals.Add(
            ThrowReward(reward, reasonId, reasonItemId,
                startPosition,
                Quaternion.Euler(UnityEngine.Random.Range(minAngleNoise.x, maxAngleNoise.x),
                    UnityEngine.Random.Range(minAngleNoise.y, maxAngleNoise.y),
                    UnityEngine.Random.Range(minAngleNoise.z, maxAngleNoise.z)) *
                (throwForce * UnityEngine.Random.Range(minForceNoise, maxForceNoise)),
                createdSpriteSize));

        for (int i = 1; i < groupSize; i++)
        {
            createdDropVisuals.Add(
                //ignore reward counters
                ThrowReward(
                    new RewardData(
                        (int)reward.Type,
                        reward.SubType, 0), reasonId, reasonItemId,
                    startPosition,
                    Quaternion.Euler(UnityEngine.Random.Range(minAngleNoise.x, maxAngleNoise.x),
                        UnityEngine.Random.Range(minAngleNoise.y, maxAngleNoise.y),
                        UnityEngine.Random.Range(minAngleNoise.z, maxAngleNoise.z)) *
                    (throwForce * UnityEngine.Random.Range(minForceNoise, maxForceNoise)),
                    createdSpriteSize));
        }
        // The first entry is null when the prefab is missing; returning here keeps the handlers
        // below from dereferencing it.
        if (createdDropVisuals[0] == null)
            return null;

        foreach (var created in createdDropVisuals)
        {
            created.onCollected += (self) =>
            {
                if (self.IsFlyingToUi)
                {
                    return;
                }

                foreach (var dropControl in createdDropVisuals)
                {
                    dropControl.FlyToUI();
                }
            };
        }

        // When the first icon is collected, a floating label shows the reward's signed real value
        // at the average position of every icon in the group, e.g. icons at x 0 and 10 put it at x
        // 5.
        createdDropVisuals[0].onCollected += self =>
        {
            var createdTween = TweenHelper.CreateTween();
            createdTween.uiLabel.text = reward.GetRealValue().ToSignedString();
            Vector3 averagePosition = Vector3.zero;

            foreach (var dropControl in createdDropVisuals)
            {
                averagePosition += dropControl.transform.position;
            }

            averagePosition /= createdDropVisuals.Count;
            createdTween.transform.position = averagePosition;
        };

        return createdDropVisuals;
    }

    private static InventoryRibbonUI FindInventoryRibbon(GeneralItemType itemType)
    {
        var ribbons = new List<InventoryRibbonUI>(UnityEngine.Object.FindObjectsOfType<InventoryRibbonUI>());
        return ribbons.Find((r) => (r.item.ItemInfo.Type == itemType));
    }
}
