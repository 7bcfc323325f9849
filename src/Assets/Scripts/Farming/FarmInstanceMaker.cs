/*
 * Holds inspector-set values for making farm instances; it defines no methods.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FarmInstanceMaker : MonoBehaviour
{
	public int unlockFarmingSkill;
	public string farmDataName = "farm_farmplot_normal_default";
	public string instanceName = "NONE";
	public int number = 1;
}
