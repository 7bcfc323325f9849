/*
 * Gives a pointer its target, offsets and lifetime, then its sprite from the AtlasManager, and
 * places it at once.
 */
using com.calnero.xml;
using UnityEngine;

/// <summary>
/// A pointer showing one sprite: an arrow beside its target or a frame around it.
/// </summary>
public class PointTowardsUIBasic : PointTowardsUIBase
{
    public UISprite sprite;

    public void Initialize(Transform target, SpritePath spritePath, float destroyAfterSeconds,
        Vector3 targetOffset = default(Vector3),
        Vector3 selfOffset = default(Vector3))
    {
        this.target = target;
        this.targetOffset = targetOffset;
        this.selfOffset = selfOffset;
        SetLifetime(destroyAfterSeconds);

        // Looks up a child sprite, inactive ones included, when none is set.
        if (sprite == null)
        {
            sprite = GetComponentInChildren<UISprite>(true);
        }
        if (sprite != null && spritePath != null)
        {
            if (ManagerBase<AtlasManager>.IsManagerActiveAndReady())
            {
                ManagerBase<AtlasManager>.Instance.SetSprite(sprite, spritePath);
            }
            else
            {
                // While the AtlasManager isn't yet active and ready, the sprite is set through its
                // WaitForActivation coroutine instead.
                StartCoroutine(ManagerBase<AtlasManager>.WaitForActivation(
                    () => ManagerBase<AtlasManager>.Instance.SetSprite(sprite, spritePath)));
            }
        }

        // Places and turns the pointer now rather than waiting for its first Update.
        PositionSelf();
        PointTowardsTarget();
    }
}
