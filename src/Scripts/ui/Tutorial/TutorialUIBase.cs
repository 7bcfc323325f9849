using FluxCore.DatabaseModel;
using UnityEngine;

public abstract class TutorialUIBase : MonoBehaviour
{
}
