using System;
using FluxCore;
using UnityEngine;

/*
Should be inherited from MonoBehaviour, because it doesnt recieve touch otherwise.
This script is supposed to be attached on eye, mouth, upper and lower parts of each part-ids.
*/
public class CharacterPartInputReceiver : TouchReceiver
{
    #region Private Fields
    private PartType partType;
    private ICharacterInputHandler targetInputHandler;
    #endregion

    public enum PartType
    {
        None,
        Head,
        Body,
        LeftArm,
        RightArm,
        Pelvis,
        LeftLeg,
        RightLeg
    }

    /// <summary>
    /// Matches the text before the first underscore, ignoring case: "LeftArm_01" gives LeftArm.
    /// None never matches, and a failed match is logged as an error.
    /// </summary>
    public static PartType GetPartType(string candidateName)
    {
        string processedName = ProcessCandidateName(candidateName);
        foreach (PartType partType in Enum.GetValues(typeof(PartType)))
        {
            if (string.Equals(partType.ToString().ToLowerInvariant(), processedName) 
                && partType != PartType.None)
            {
                return partType;
            }
        }

        SingletonComponent<LogManager>.Instance.logError("Couldn't find PartType for name: " + candidateName, LogPriority.HIGH);
        return PartType.None;
    }

    /// <summary>
    ///  Checks if we can find any valid part using given candidate name
    /// </summary>
    public static bool IsValidInputPartName(string candidateName)
    {
        // Also logs an error for every invalid name.
        return !(GetPartType(candidateName) == PartType.None);
    }

    /// <summary>
    /// Checks if we can find any valid part using given candidate object
    /// </summary>
    public static bool IsValidInputPartName(Transform candidateTransform)
    {
        if (candidateTransform == null)
        {
            return false;
        }

        return IsValidInputPartName(candidateTransform.name);
    }

    public bool HasTargetInputHandler()
    {
        return !(this.targetInputHandler == null);
    }

    public void SetCharacterInputHandler(ICharacterInputHandler inputHandler)
    {
        this.targetInputHandler = inputHandler;
    }

    #region TouchReceiver overrides
    public override void TouchDetected(Touch touch)
    {
        base.TouchDetected(touch);

        // The active object is released on Ended or Canceled, but the handler still gets that
        // final touch.
        if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
        {
            ManagerBase<TouchManager>.Instance.RemoveActiveGameObject(gameObject);
        }

        if (this.targetInputHandler != null)
        {
            this.targetInputHandler.HandleCharacterInput(touch, partType);
        }
    }
    #endregion

    #region Private Methods

    private static string ProcessCandidateName(string candidateName)
    {
        // A null candidateName throws.
        return candidateName.Split(new[] { "_" }, StringSplitOptions.None)[0].ToLowerInvariant();
    }
    #endregion

    #region MonoBehaviour Callbacks

    void Start()
    {
        Init();

        // Resolved once from the object's name; renaming it later has no effect. The handler may
        // be on this object or on a parent.
        this.partType = GetPartType(name);
        this.targetInputHandler = GetComponentInParent<ICharacterInputHandler>();
    }
    #endregion

}
