/*
 * Focuses a child panel when the scene was opened with focus parameters. Subclasses supply two
 * scene-parameter keys. One key holds a component Type and the other holds the object to focus.
 * Start checks only that the type key exists, waits a frame, finds the child component of that
 * Type, and calls Focus on it with the input value.
 */
using FluxCore;
using System.Collections;
using UnityEngine;

public abstract class CheckFocusSceneParameterBase : MonoBehaviour
{
    protected abstract string SceneParameterFocusBehaviourTypeKey { get; }
    protected abstract string SceneParameterFocusInputKey { get; }

    bool ShouldFocus()
    {
        return ManagerBase<GameManager>.Instance.DoesSceneParameterExists( SceneParameterFocusBehaviourTypeKey );
    }

    IEnumerator Start()
    {
        if ( ShouldFocus() )
        {
            // The one-frame wait gives child components their own Start before Focus is called.
            yield return new WaitForFrame( 1 );
            var componentType = ManagerBase<GameManager>.Instance.GetSceneParameter<System.Type>( SceneParameterFocusBehaviourTypeKey );
            // The Type is looked up at runtime, so the key must hold a FocusUIBase subclass
            // present under this object.
            var component = GetComponentInChildren( componentType ) as FocusUIBase;
            component.Focus( ManagerBase<GameManager>.Instance.GetSceneParameter<object>( SceneParameterFocusInputKey ) );
        }
    }
}
