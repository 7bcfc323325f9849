/*
 * Runs a callback once, either after a delay or as soon as any registered condition turns true,
 * whichever comes first, and then destroys its own GameObject. The setters return the component
 * for chaining and need to run right after AddComponent, before Start reads the delay.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DoActionAndDeleteSelf : MonoBehaviour
{
    private float delay;
    private bool doneTheAction = false;
    private Action toDoAction = () => { };
    private readonly List<Func<bool>> triggerMethodList = new List<Func<bool>>();

    public DoActionAndDeleteSelf AddTriggerMethod(Func<bool> triggerMethod)
    {
        triggerMethodList.Add(triggerMethod);
        return this;
    }

    public DoActionAndDeleteSelf SetDelay(float seconds)
    {
        delay = seconds;
        return this;
    }

    public DoActionAndDeleteSelf SetToDoAction(Action action)
    {
        toDoAction = action;
        return this;
    }

    private void ExecuteAction()
    {
        // This guard stops the Start timer and an Update trigger from both running the action.
        if (!doneTheAction)
        {
            toDoAction();
            doneTheAction = true;
        }
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(delay);
        ExecuteAction();
        Destroy(gameObject);
    }

    void Update()
    {
        // Triggers are polled every frame in the order they were added, and the first one that
        // returns true fires.
        foreach (Func<bool> triggerMethod in triggerMethodList)
        {
            if (triggerMethod())
            {
                ExecuteAction();
                Destroy(gameObject);
                break;
            }
        }
    }
}

/// <summary>
/// dont destroy on load,,,.//
/// </summary>
public class DontDestroy : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(this);
    }
}
