/*
 * Empty abstract MonoBehaviour base type for tutorial UI components.
 */
using UnityEngine;

public abstract class TutorialUIBase : MonoBehaviour
{
}
