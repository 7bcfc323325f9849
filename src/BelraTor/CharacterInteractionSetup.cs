/*
 * Gives a character clickable body-part colliders once its config controller is ready. The Start
 * coroutine waits for CharacterConfigController to report ready. Then, for each listed part name
 * found in its transform lookup, it adds a tracked BoxCollider, a kinematic Rigidbody and a
 * CharacterPartInputReceiver, and strips the mesh so the part is hidden. Only colliders made there
 * are tracked, so enabling or disabling works only after Start completes. Initialize adds further,
 * untracked colliders under a given root.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FluxCore;
using static FluxCore.FluxUtils;
using UnityEngine;

 

[RequireComponent( typeof( CharacterConfigController ) )]
public class CharacterInteractionSetup : MonoBehaviour
{
    #region Private Variables

    /// <summary>
    /// Set after Start's loop even when some names were missing, so it means the pass ran, not that
    /// every part exists.
    /// </summary>
    private bool createdInteractionColliders = false;
    private readonly List<BoxCollider> generatedInteractionColliders = new List<BoxCollider>();
    /// <summary>
    /// Looked up in the config controller's transform dictionary; a name with no entry is logged
    /// and skipped.
    /// </summary>
    private static List<string> interactionColliderNames = new List<string>
    {
        "pelvis_interaction_col",
        "leftleg_interaction_col_1",
        "leftleg_interaction_col_2",
        "rightleg_interaction_col_1",
        "rightleg_interaction_col_2",
        "body_interaction_col",
        "head_interaction_col1",
        "leftarm_interaction_col_1",
        "leftarm_interaction_col_2",
        "rightarm_interaction_col_1",
        "rightarm_interaction_col_2"
    };
    #endregion Private Variables

 

    #region Properties
    /// <summary>
    /// Built anew on each access from the tracked colliders, so it is empty before Start finishes.
    /// </summary>
    public List<CharacterPartInputReceiver> GeneratedCharacterPartInpurReceivers
        => generatedInteractionColliders.Select( ( BoxCollider generatedBoxCollider ) =>
        {
            return generatedBoxCollider.GetComponent<CharacterPartInputReceiver>();
        } ).ToList();

 

    #endregion Properties

 

    #region Public Methods
    /// <summary>
    /// Returns false and changes nothing if called before the colliders exist.
    /// </summary>
    public bool EnableInteractionColliders ( bool enable )
    {
        return SetInteractionColliderStatus( enable );
    }

    public void Initialize ( Transform interactionRootTransform )
    {
        if ( interactionRootTransform == null )
        {
            return;
        }

        // Only direct children are checked; each valid one gets receivers on every skinned mesh
        // below it.
        foreach ( Transform childTransform in interactionRootTransform )
        {
            if ( CharacterPartInputReceiver.IsValidInputPartName( childTransform ) )
            {
                AddCharacterInputReceiverToChildren( childTransform );
            }
            else
            {
                LogManager.Instance.logError( stringArrayToString( "ChildTransform: " , childTransform.name , " isn't a valid InteractionPartName" ) );
            }
            
        }
    }
    #endregion Public Methods

 

    #region Private Methods

    private void AddCharacterInputReceiverToChildren ( Transform rootTransform )
    {
        // The true argument includes inactive objects. Each call adds another collider and
        // receiver, and these colliders are not tracked, so EnableInteractionColliders does not
        // switch them.
        foreach ( SkinnedMeshRenderer skinnedMeshRenderer in rootTransform.GetComponentsInChildren<SkinnedMeshRenderer>( true ) )
        {
            var currentGameObject = skinnedMeshRenderer.gameObject;
            currentGameObject.AddComponent<BoxCollider>();
            currentGameObject.AddComponent<CharacterPartInputReceiver>();
        }
    }

    private bool SetInteractionColliderStatus ( bool status )
    {
        if ( !createdInteractionColliders )
        {
            LogManager.Instance.logError( "Didn't create interaction colliders yet" );
            return false;
        }

        foreach ( var generatedBoxCollider in generatedInteractionColliders )
        {
            generatedBoxCollider.enabled = status;
        }

        return true;
    }

    private IEnumerator Start ()
    {
        var characterConfigController = GetComponent<CharacterConfigController>();
        if ( characterConfigController == null )
        {
            LogManager.Instance.logError( "CharacterConfigController is null. This component requires it to work" );
            yield break;
        }

        // Checked once per frame until ready. If it never becomes ready, no colliders are made and
        // EnableInteractionColliders keeps returning false.
        yield return new WaitUntil( () =>
        {
            return characterConfigController.IsReady();
        } );

        foreach ( var colliderName in interactionColliderNames )
        {
            if ( characterConfigController.TransformDict.ContainsKey( colliderName ) )
            {
                var cachedGameObject = characterConfigController.TransformDict[colliderName].gameObject;
                generatedInteractionColliders.Add( cachedGameObject.AddComponent<BoxCollider>() );
                // Kinematic, so the physics simulation does not move the body part.
                cachedGameObject.AddComponent<Rigidbody>().isKinematic = true;
                cachedGameObject.AddComponent<CharacterPartInputReceiver>();
                // Destroy takes effect at the end of the frame; removing the renderer and filter
                // hides the part while its collider stays.
                Destroy( cachedGameObject.GetComponent<MeshRenderer>() );
                Destroy( cachedGameObject.GetComponent<MeshFilter>() );
            }
            else
            {
                LogManager.Instance.logError( stringArrayToString( "CharacterConfigController doesn't have cached transform for: ", colliderName ) );
            }

        }

        createdInteractionColliders = true;
    }

    #endregion Private Methods
}
