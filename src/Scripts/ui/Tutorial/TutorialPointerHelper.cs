/*
 * Builds animated arrow and finger pointers aimed at a tutorial focus object. The placement comes
 * from the object's FocusDirection. UI objects get an animated arrow sprite offset away from the
 * side named by the direction. Other objects get an arrow-bubble prefab that follows the target
 * through UIFollowTarget. The finger slides from a start offset to an end offset, and both offsets
 * are picked by the same direction groups. The finger sprite is then tilted 45 degrees and shifted
 * sideways according to its orientation. All methods are static, and the private constructor
 * blocks instances.
 */
using com.calnero.xml;
using UnityEngine;

public sealed class TutorialPointerHelper
{
    private static readonly SpritePath ArrowSprite = new SpritePath("MainUI", "ArrowYellow");

    private static readonly SpritePath FinderSprite = new SpritePath("MiniGamesUI", "Tutorial/Tutorial_hand_icon");

    /// <summary>
    /// Offset distance between the arrow and its target.
    /// </summary>
    private const float arrowDistanceConst = 0.4f;

    /// <summary>
    /// Shared coordinate used by the finger offsets for the side-facing directions.
    /// </summary>
    private const float fingerDistanceConst = 0.3f;

    private TutorialPointerHelper()
    {
    }

    public static GameObject createArrow(TutorialObject focusItem)
    {
        if (focusItem.gameObject.IsUiObject())
        {
            return PointTowardsUIFactory.CreateAnimatedSprite(ArrowSprite,
                                                               PointTowardsUIFactory.AnimatedType.Linear,
                                                               focusItem.transform,
                                                               0f,
                                                               Vector3.zero,
                                                               getArrowSelfOffset(focusItem),
                                                               getArrowOrientation(focusItem))
                                                         .SetAnimationMovementDistance(0.1f).gameObject;
        }
        else
        {
            // Non-UI targets use a bubble prefab under the top anchor that is turned 90 degrees.
            // If the prefab lacks UIFollowTarget, it is returned without following the target.
            GameObject go = Extensions.AddChild(UIAnchor.Side.Top, "Prefabs/Menu/ArrowBubble");
            go.transform.Rotate(new Vector3(0, 0, 90));
            UIFollowTarget uift = go.GetComponent<UIFollowTarget>();
            if (uift == null)
                return go;
            uift.target = focusItem.transform;

            return go;
        }
    }

    public static GameObject createFinger(TutorialObject focusItem)
    {
        // The finger animates from the start offset to the end offset, moving 0.6 units over 1.2
        // seconds.
        PointTowardsUIAnimated p = PointTowardsUIFactory.CreateAnimatedSprite(FinderSprite,
                                                               PointTowardsUIFactory.AnimatedType.Linear,
                                                               focusItem.transform,
                                                               0f,
                                                               getFingerOffsetStart(focusItem),
                                                               getFingerOffsetEnd(focusItem),
                                                               getFingerOrientation(focusItem))
                                                         .SetAnimationMovementDistance(0.6f)
                                                         .SetAnimationDuration(1.2f);
        UISprite sprite = p.GetComponentsInChildren<UISprite>(true)[0];
        // A Left orientation tilts the first sprite found (inactive ones included) by +45 degrees
        // and sets local x to 250. Otherwise the tilt is -45 degrees and x is -100.
        sprite.transform.Rotate(new Vector3(0, 0, getFingerOrientation(focusItem) == PointTowardsUIBase.DefaultOrientation.Left ? 45 : -45));

        sprite.transform.SetLocalPositionX(getFingerOrientation(focusItem) == PointTowardsUIBase.DefaultOrientation.Left ? 250 : -100);

        return p.gameObject;
    }

    private static PointTowardsUIBase.DefaultOrientation getArrowOrientation(TutorialObject focusItem)
    {
        // Returns Left for every focus item. FocusDirection does not affect the arrow's
        // orientation.
        return PointTowardsUIBase.DefaultOrientation.Left;
    }

    private static Vector3 getArrowSelfOffset(TutorialObject focusItem)
    {
        // Places the arrow on the opposite side of the direction. Any Left direction yields (0.4,
        // 0, 0), to the right of the target. Up and Center sit below, any Right direction sits to
        // the left, and any other direction sits above.
        switch (focusItem.FocusDirection)
        {
            case DirectionType.Left:
            case DirectionType.UpLeft:
            case DirectionType.DownLeft:
                return Vector3.right * arrowDistanceConst;

            case DirectionType.Up:
            case DirectionType.Center:
                return Vector3.down * arrowDistanceConst;

            case DirectionType.UpRight:
            case DirectionType.Right:
            case DirectionType.DownRight:
                return Vector3.left * arrowDistanceConst;

            default:
                return Vector3.up * arrowDistanceConst;
        }
    }

    private static Vector3 getFingerOffsetEnd(TutorialObject focusItem)
    {
        // End of the finger slide. For Right directions, the finger moves from (-0.3, 0.5) down to
        // (-0.3, -0.25).
        switch (focusItem.FocusDirection)
        {
            case DirectionType.Left:
            case DirectionType.UpLeft:
            case DirectionType.DownLeft:
                return new Vector3(fingerDistanceConst, -0.25f);

            case DirectionType.Up:
            case DirectionType.Center:
                return new Vector3(-0.25f, -0.3f);

            case DirectionType.UpRight:
            case DirectionType.Right:
            case DirectionType.DownRight:
                return new Vector3(-0.3f, -0.25f);

            default:
                return new Vector3(-0.25f, fingerDistanceConst);
        }
    }

    private static Vector3 getFingerOffsetStart(TutorialObject focusItem)
    {
        // Start of the finger slide. It uses the same direction groups as getFingerOffsetEnd, so
        // both ends of the motion stay on the same side.
        switch (focusItem.FocusDirection)
        {
            case DirectionType.Left:
            case DirectionType.UpLeft:
            case DirectionType.DownLeft:
                return new Vector3(fingerDistanceConst, 0.5f);

            case DirectionType.Up:
            case DirectionType.Center:
                return new Vector3(0.5f, -0.3f);

            case DirectionType.UpRight:
            case DirectionType.Right:
            case DirectionType.DownRight:
                return new Vector3(-0.3f, 0.5f);

            default:
                return new Vector3(0.5f, fingerDistanceConst);
        }
    }

    private static PointTowardsUIBase.DefaultOrientation getFingerOrientation(TutorialObject focusItem)
    {
        // The finger faces Left only for the three Right-side directions. Every other direction,
        // including ones not listed, gives Right.
        switch (focusItem.FocusDirection)
        {
            case DirectionType.Left:
            case DirectionType.UpLeft:
            case DirectionType.Up:
            case DirectionType.DownLeft:
            case DirectionType.Center:
                return PointTowardsUIBase.DefaultOrientation.Right;

            case DirectionType.UpRight:
            case DirectionType.Right:
            case DirectionType.DownRight:
                return PointTowardsUIBase.DefaultOrientation.Left;

            default:
                return PointTowardsUIBase.DefaultOrientation.Right;
        }
    }
}
