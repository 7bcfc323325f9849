/*
 * Fades a label in, holds it for a given time and fades it out with the attached TweenColor; a
 * call while the label is shown only replaces the remaining time.
 */
using System.Collections;

using UnityEngine;

[RequireComponent(typeof(UILabel))]
[RequireComponent(typeof(TweenColor))]
public class LabelFadeInOut : MonoBehaviour
{
    private float showTimeLeft;

    private TweenColor tween;

    public float fixTimeToShow = 1.5f;

    void Start()
    {
        tween = gameObject.GetComponent<TweenColor>();
    }

    /// <summary>
    /// Only one coroutine runs at a time: with 0.4 seconds left, ShowLabelFor(0.9) sets the timer
    /// to 0.9 and starts nothing new.
    /// </summary>
    public void ShowLabelFor(float time)
    {
        if (showTimeLeft <= 0)
        {
            showTimeLeft = time;
            StartCoroutine(ControlLabel());
        }
        else
        {
            showTimeLeft = time;
        }
    }

    public void showLabelForFixedTime()
    {
        ShowLabelFor(fixTimeToShow);
    }

    private IEnumerator ControlLabel()
    {
        if (tween == null)
            tween = gameObject.GetComponent<TweenColor>();
        if (tween != null)
        {
            tween.PlayForward();
            while (showTimeLeft > 0)
            {
                showTimeLeft -= Time.deltaTime;
                yield return null;
            }

            tween.PlayReverse();
        }
    }
}
