/*
 * Reveals achievement badges one at a time: ClaimBadge shows the next badge, replays its tween
 * from the start and restarts its particles. ResetBadge shows only the first claimed badges and
 * sets every tween to its end pose.
 */
using UnityEngine;

public class AchievementBadgeUI : MonoBehaviour
{
    [SerializeField]
    private UITweener[] _badges;

    [HideInInspector]
    [SerializeField]
    private int _claimedBadges;

    public void ClaimBadge()
    {
        // Claims after the third are ignored, so _badges needs at least three entries.
        if (_claimedBadges < 3)
        {
            _badges[_claimedBadges].enabled = true;
            _badges[_claimedBadges].ResetToBeginning();
            _badges[_claimedBadges].PlayForward();
            _badges[_claimedBadges].gameObject.SetActive(true);
            _badges[_claimedBadges].gameObject.GetComponentInChildren<ParticleSystem>().RestartParticle();

            _claimedBadges++;
        }
    }

    public void ResetBadge(int claimed)
    {
        for (var i = 0; i < _badges.Length; i++)
        {
            _badges[i].gameObject.SetActive(i < claimed);
            _badges[i].enabled = false;
            // Sampling at 1 with the tweener disabled shows visible badges in their finished pose
            // without animating.
            _badges[i].Sample(1f, false);
        }

        _claimedBadges = claimed;
    }
}
