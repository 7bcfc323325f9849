/*
 * On Awake, shows this object only in visit mode when activateOnVisit is true, or only outside
 * visit mode when it is false.
 */
using FluxCore;
using UnityEngine;

public class ActivateOnVisit : MonoBehaviour
{
    public bool activateOnVisit = true;
    
	void Awake ()
    {
	    bool isVisitMode = VisitManager.Instance.IsVisitMode();
        
        if(isVisitMode)
        {
            this.gameObject.SetActive(activateOnVisit);
        }
        else
        {
            this.gameObject.SetActive(!activateOnVisit);
        }
	}
}
