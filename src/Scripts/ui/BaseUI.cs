/*
 * Calls the inherited Init from Unity's Start, on the component's first frame.
 */
using UnityEngine;

public class BaseUI : SubscriberBase
{
	public BaseUI()
	{
	}

	private void Start()
	{
		Init();
	}
}
