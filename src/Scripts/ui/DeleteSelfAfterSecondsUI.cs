/*
 * Destroys its GameObject waitSeconds after Start. If a UITweener is present, it first plays the
 * tween in reverse for the tween's duration. Delete can also be called early, and a flag makes
 * sure the sequence runs once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DeleteSelfAfterSecondsUI : MonoBehaviour
{
    [SerializeField]
    private float waitSeconds = 1f;
    private bool deleteRequested = false;

    public void Delete()
    {
        // Guards against a second sequence when an external call and Start's own call both reach
        // Delete.
        if (deleteRequested)
            return;

        deleteRequested = true;

        StartCoroutine(DeleteSequence());
    }

    IEnumerator DeleteSequence()
    {
        UITweener tween = GetComponent<UITweener>();

        if (tween != null)
        {
            tween.PlayReverse();
            // Waiting the full duration lets the reverse tween finish before the object is
            // destroyed.
            yield return new WaitForSeconds(tween.duration);
        }

        Destroy(gameObject);
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(waitSeconds);

        Delete();
    }
}
