/*
 * Controls its object in visit mode. If destroyOnVisitMode is set, the object is destroyed on
 * Awake; otherwise RefreshUI sets it active to match activateOnVisitMode. Outside visit mode it is
 * left unchanged.
 */
using UnityEngine;

public class VisitModeUI : BaseUI {
    public bool activateOnVisitMode;
	public bool destroyOnVisitMode;
	
    public void RefreshUI() {
		bool isVisitMode = ManagerBase<VisitManager>.Instance.IsVisitMode();
		if (isVisitMode) {
			gameObject.SetActive(activateOnVisitMode);
		}
    }
	
	private void Awake() {
		if (destroyOnVisitMode && ManagerBase<VisitManager>.Instance.IsVisitMode()) {
			DestroyImmediate(gameObject);
		}
	}
	
    private void Start() {
		RefreshUI();
    }       
}
