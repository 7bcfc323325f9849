/*
 * Sizes and centres boundWidget to the NGUI bounds of this transform's widgets, plus offsets, and
 * anchors targetAnchor to it. It then shifts this transform by the opposite of the bounds centre,
 * which puts the content's centre at the local origin.
 */
using UnityEngine;

public class CalculateBound : MonoBehaviour {

	public UIWidget boundWidget;

	public void Resize(UIWidget targetAnchor, Vector2 offsets) {
	
		boundWidget.width = 0;
		boundWidget.height = 0;

		var widgetBounds = NGUIMath.CalculateRelativeWidgetBounds(transform);
		boundWidget.transform.localPosition = new Vector3(widgetBounds.center.x, widgetBounds.center.y, 0);
		
		targetAnchor.SetAnchor(boundWidget.transform);

		boundWidget.width = (int)(widgetBounds.size.x + offsets.x);
		boundWidget.height = (int)(widgetBounds.size.y + offsets.y);

		transform.localPosition = new Vector3(-widgetBounds.center.x, -widgetBounds.center.y, 0);
	}
}
