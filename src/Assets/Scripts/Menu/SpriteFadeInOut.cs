/*
 * Sets the UISprite's enabled flag to one state for a duration in seconds and then to the
 * opposite. Overlapping calls each run their own coroutine, and the last to finish decides the
 * final state.
 */
using System.Collections;

using UnityEngine;

public class SpriteFadeInOut : MonoBehaviour
{
    public void ShowSpriteFor(float duration)
    {
        StartCoroutine(ShowSpriteForCoroutine(duration, true));
    }

    public void HideSpriteFor(float duration)
    {
        StartCoroutine(ShowSpriteForCoroutine(duration, false));
    }

    private IEnumerator ShowSpriteForCoroutine(float duration, bool showFirst)
    {
        gameObject.GetComponent<UISprite>().enabled = showFirst;
        var showTimeLeft = duration;
        while (showTimeLeft > 0)
        {
            showTimeLeft -= Time.deltaTime;
            yield return null;
        }

        gameObject.GetComponent<UISprite>().enabled = !showFirst;
    }
}
