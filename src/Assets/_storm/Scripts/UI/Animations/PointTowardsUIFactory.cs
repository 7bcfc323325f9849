using com.calnero.xml;
using UnityEngine;

/// <summary>
/// Creates the pointers that show the player where to tap: animated arrows and sprites that move towards their
/// target, and frames around it. Each is made from its prefab under PointTowardsUI/ when there is one, else built
/// with a plain sprite, on the centre anchor of the interface.
/// </summary>
public static class PointTowardsUIFactory
{
    public enum AnimatedType
    {
        Linear
    }

    private static readonly SpritePath GreenArrowSprite = new SpritePath("MainUI", "ArrowGreen");

    public static PointTowardsUIAnimated CreateAnimatedGreenArrow(AnimatedType animatedType, Transform target,
        float destroyAfterSeconds, Vector3 targetOffset, Vector3 selfOffset,
        PointTowardsUIBase.DefaultOrientation orientation)
    {
        return CreateAnimatedSprite(GreenArrowSprite, animatedType, target, destroyAfterSeconds, targetOffset,
            selfOffset, orientation);
    }

    public static PointTowardsUIAnimated CreateAnimatedSprite(SpritePath spritePath, AnimatedType animatedType,
        Transform target, float destroyAfterSeconds, Vector3 targetOffset, Vector3 selfOffset,
        PointTowardsUIBase.DefaultOrientation orientation)
    {
        var pointer = Create<PointTowardsUIAnimated>("Animated" + animatedType, UIBasicSprite.Type.Simple);
        pointer.defaultOrientation = orientation;
        pointer.Initialize(target, spritePath, destroyAfterSeconds, targetOffset, selfOffset);
        return pointer;
    }

    /// <summary>A sliced frame of the given size around the target, shifted by offset.</summary>
    public static PointTowardsUIBasic CreateBasicFrame(Transform target, SpritePath spritePath, Vector2 size,
        float destroyAfterSeconds, Vector2 offset = default(Vector2))
    {
        var frame = Create<PointTowardsUIBasic>("BasicFrame", UIBasicSprite.Type.Sliced);
        frame.Initialize(target, spritePath, destroyAfterSeconds, Vector3.zero, offset);
        if (frame.sprite != null)
        {
            frame.sprite.SetDimensions(Mathf.RoundToInt(size.x), Mathf.RoundToInt(size.y));
        }
        return frame;
    }

    private static T Create<T>(string prefabName, UIBasicSprite.Type spriteType) where T : PointTowardsUIBasic
    {
        GameObject parent = Util.FindAnchor(UIAnchor.Side.Center).gameObject;
        GameObject prefab = Resources.Load<GameObject>(PrefabConstants.POINT_TOWARDS_UI_BASE + prefabName);
        GameObject created;
        if (prefab != null)
        {
            created = NGUITools.AddChild(parent, prefab);
        }
        else
        {
            created = NGUITools.AddChild(parent);
            created.name = typeof(T).Name;
            GameObject spriteObject = NGUITools.AddChild(created);
            spriteObject.name = "Sprite";
            spriteObject.AddComponent<UISprite>().type = spriteType;
        }
        return NGUITools.AddMissingComponent<T>(created);
    }
}
