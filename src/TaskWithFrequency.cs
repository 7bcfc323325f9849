using System;
using System.Collections;
using UnityEngine;

public class TaskWithFrequency : MonoBehaviour
{
    public float frequency; public float startDelay; public Action toDo;

    private IEnumerator Start()
    {
        if (toDo != null) { if (startDelay > 0) { yield return new WaitForSeconds(startDelay); } StartCoroutine(waitForToDo()); }
    }
    private IEnumerator waitForToDo()
    {
        yield return new WaitForSeconds(frequency);
        if (toDo != null) { toDo(); StartCoroutine(waitForToDo()); }
    }
}
