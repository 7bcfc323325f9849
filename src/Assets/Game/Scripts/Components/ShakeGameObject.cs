/*
 * Shakes this object with iTween in an endless loop, starting a shake of the set magnitude and
 * duration, then waiting out that shake plus a rest before the next one.
 */
using UnityEngine;
using System.Collections;

public class ShakeGameObject : MonoBehaviour {

    public float duration = 1f;
    public Vector3 magnitudeAndDirection = Vector3.right;
    public float sleepTime = 1f;

	IEnumerator Start () {
        while (true)
        {
            iTween.ShakePosition(gameObject, magnitudeAndDirection, duration);
            yield return new WaitForSeconds(duration + sleepTime);
        }
	}
}
