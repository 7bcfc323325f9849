/*
 * Declares the two display states for a multi-colour button: Normal, which is 0, and Selected,
 * which is 1.
 */
using UnityEngine;

public enum MultiColorButtonState
{
    Normal,
    Selected
}
