/*
 * Shows exactly one of several child groups by index. The groups, and the state they are switched
 * to, are configured in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConditionalButtonUI : BaseUI
{
    public enum CONDITION_TYPE { CONDITION_0, CONDITION_1 }

    public int currentState = 0;

    public List<GameObject> conditionalGroups = new List<GameObject>();

    public ConditionalButtonUI()
    {
    }

    /// <summary>
    /// An out-of-range state deactivates every group and leaves currentState unchanged. For
    /// example, state 3 with three groups hides all of them.
    /// </summary>
    public virtual void ChangeState( int state )
    {
        for ( int i = 0, end = conditionalGroups.Count; i < end; i++ )
        {
            if ( i == state )
            {
                conditionalGroups[i].SetActive( true );
                currentState = state;
            }
            else
            {
                conditionalGroups[i].SetActive( false );
            }
        }
    }

    /// <summary>
    /// Searches only this transform's children by name and returns null when none matches.
    /// </summary>
    public GameObject FindChildWithName( string childName )
    {
        GameObject returnValue = null;
        Transform retVal = transform.FindChild( childName );

        if ( retVal != null )
        {
            returnValue = retVal.gameObject;
        }

        return returnValue;
    }
}
