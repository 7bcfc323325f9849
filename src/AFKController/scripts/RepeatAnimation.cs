/*
 * Each frame, replays the Animation component's default clip whenever nothing is playing, looping
 * it indefinitely.
 */
using UnityEngine;

public class RepeatAnimation : MonoBehaviour
{
	void Update()
	{
		var targetAnimation = GetComponent<Animation>();
		if (targetAnimation != null && !targetAnimation.isPlaying)
		{
			targetAnimation.Play();
		}
	}
}
