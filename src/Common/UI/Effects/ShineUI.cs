/*
 * Replays a tween on its object a set number of times. StartShine stops any previous run, shows
 * the tween's object and starts a coroutine that restarts the tween each round. IsShining reads
 * only _shineRoutine; both StopShine and the end of the loop clear it, and each hides the object.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the shine tween on its object a number of times (-1: until stopped), with a pause between shines.
/// </summary>
public class ShineUI : MonoBehaviour
{
    public UITweener shineTween;
    public float interval = 1f;

    private Coroutine _shineRoutine;

    public bool IsShining
    {
        get { return _shineRoutine != null; }
    }

    public void StartShine(int times)
    {
        // Stopping first keeps two loops from running at once.
        StopShine();
        if (times == 0)
        {
            return;
        }
        if (shineTween == null)
        {
            shineTween = GetComponentInChildren<UITweener>(true);
        }
        if (shineTween == null)
        {
            return;
        }
        shineTween.gameObject.SetActive(true);
        _shineRoutine = StartCoroutine(Shine(times));
    }

    public void StopShine()
    {
        if (_shineRoutine != null)
        {
            StopCoroutine(_shineRoutine);
            _shineRoutine = null;
        }
        if (shineTween != null)
        {
            shineTween.ResetToBeginning();
            shineTween.enabled = false;
            shineTween.gameObject.SetActive(false);
        }
    }

    private IEnumerator Shine(int times)
    {
        // A negative count never ends the loop; times 3 plays three rounds.
        for (int i = 0; times < 0 || i < times; i++)
        {
            shineTween.ResetToBeginning();
            shineTween.PlayForward();
            // For example, with duration 0.5, delay 0 and interval 1, shines start 1.5 seconds
            // apart.
            yield return new WaitForSeconds(shineTween.duration + shineTween.delay + interval);
        }
        shineTween.gameObject.SetActive(false);
        _shineRoutine = null;
    }
}
