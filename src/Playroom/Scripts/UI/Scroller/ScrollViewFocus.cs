/*
 * Scrolls an NGUI scroll view so that a target transform or widget lands inside the panel's
 * visible clip region. The view bounds are built from the panel's final clip region, scaled by
 * lossy scale around the panel position. Targets are clamped to those bounds only along the axes
 * the scroll view's movement allows. The gap between the clamped position and the current world
 * position is then applied either at once through MoveAbsolute, or through a SpringPanel that is
 * destroyed when it finishes.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScrollViewFocus : MonoBehaviour {
  /// <summary>
  /// Choose which edge, or the center, of a rectangle to sample; each value maps to a fraction of
  /// the width or height below.
  /// </summary>
  enum HorizontalDirection { Mid, Right, Left }
  enum VerticalDirection { Mid, Up, Down }

  /// <summary>
  /// Multiplying a full width or height by these factors gives the offset from the center: 0 for
  /// Mid, +0.5 or -0.5 toward an edge.
  /// </summary>
  static Dictionary<HorizontalDirection, float> horizontalDirectionToMultiplicationFactor;
  static Dictionary<VerticalDirection, float> verticalDirectionToMultiplicationFactor;
  
  [SerializeField]
  private UIWidget inspectorTargetWidget;

  private UIPanel selfPanel;
  private UIScrollView selfScrollView;
  private Transform selfTransform;

  /// <summary>
  /// The clip region is used here as a center offset in x and y and a size in z and w, both in
  /// panel-local units.
  /// </summary>
  private Vector4 SelfFinalClipRegion { get { return SelfPanel.finalClipRegion; } }
  private Vector3 SelfLossyScale { get { return SelfTransform.lossyScale; } }
  /// <summary>
  /// Component and transform lookups are cached on first access.
  /// </summary>
  private UIPanel SelfPanel { get { return selfPanel == null ? selfPanel = GetComponent<UIPanel>() : selfPanel; } }
  private Vector3 SelfPosition { get { return SelfTransform.position; } }
  private UIScrollView SelfScrollView { get { return selfScrollView == null ? selfScrollView = GetComponent<UIScrollView>() : selfScrollView; } }
  private Transform SelfTransform { get { return selfTransform == null ? selfTransform = transform : selfTransform; } }

  static ScrollViewFocus() {
    horizontalDirectionToMultiplicationFactor = new Dictionary<HorizontalDirection, float>();
    horizontalDirectionToMultiplicationFactor.Add(HorizontalDirection.Mid, 0);
    horizontalDirectionToMultiplicationFactor.Add(HorizontalDirection.Right, +0.5f);
    horizontalDirectionToMultiplicationFactor.Add(HorizontalDirection.Left, -0.5f);

    verticalDirectionToMultiplicationFactor = new Dictionary<VerticalDirection, float>();
    verticalDirectionToMultiplicationFactor.Add(VerticalDirection.Mid, 0);
    verticalDirectionToMultiplicationFactor.Add(VerticalDirection.Up, 0.5f);
    verticalDirectionToMultiplicationFactor.Add(VerticalDirection.Down, -0.5f);
  }

  #region Public Methods
  public void ScrollToGetInView(Transform targetTransform) {
    // Shifts the content by the gap between where the target should be and where it is now; a
    // target already in view gives a zero shift.
    SelfScrollView.MoveAbsolute(GetInViewWorldPosition(targetTransform) - targetTransform.position);
  }

  public void ScrollToGetInView(UIWidget widget) {
    SelfScrollView.MoveAbsolute(GetInViewWorldPosition(widget) - widget.transform.position);
  }

  public void ScrollToGetInViewWithSpring(Transform targetTransform) {
    Vector3 inViewWorldPosition = GetInViewWorldPosition(targetTransform);
    // SpringPanel animates the panel's local position, so the world-space gap is converted into
    // panel space and added to the current local position.
    Vector3 localPositionInPanelCoordinates = SelfTransform.InverseTransformPoint(inViewWorldPosition);
    Vector3 targetPositionToMoveThere = localPositionInPanelCoordinates - SelfTransform.InverseTransformPoint(targetTransform.position) + SelfTransform.localPosition;
    // 15 is the spring strength passed to SpringPanel.
    SpringPanel springPanel = SpringPanel.Begin(gameObject, targetPositionToMoveThere, 15f);
    // https://github.com/tasharen-entertainment/NGUI/blob/c24e19d89195c28042bafdbe47b3bb785b52e0cd/Assets/Scripts/Internal/UIScrollView.cs#L1466
    springPanel.onFinished = () => {
      // This is to destroy SpringPanel (it's bad component that's created, it can change UIPanel values of the object after we are done)
      Destroy(springPanel);
    };
  }

  /// <summary>
  /// Same as the transform overload, but clamping uses the widget's edges instead of its single
  /// position.
  /// </summary>
  public void ScrollToGetInViewWithSpring(UIWidget widget) {
    Vector3 inViewWorldPosition = GetInViewWorldPosition(widget);
    Vector3 localPositionInPanelCoordinates = SelfTransform.InverseTransformPoint(inViewWorldPosition);
    Vector3 targetPositionToMoveThere = localPositionInPanelCoordinates - SelfTransform.InverseTransformPoint(widget.transform.position) + SelfTransform.localPosition;
    SpringPanel springPanel = SpringPanel.Begin(gameObject, targetPositionToMoveThere, 15f);
    // https://github.com/tasharen-entertainment/NGUI/blob/c24e19d89195c28042bafdbe47b3bb785b52e0cd/Assets/Scripts/Internal/UIScrollView.cs#L1466
    springPanel.onFinished = () => {
      // This is to destroy SpringPanel (it's bad component that's created, it can change UIPanel values of the object after we are done)
      Destroy(springPanel);
    };
  }
  #endregion

  #region Private Methods
  /// <summary>
  /// Treats the widget's transform position as its center and offsets it by the scaled width and
  /// height times the factors. For example, width 200 at scale 0.5 with Right gives x + 50.
  /// </summary>
  static private Vector3 GetWidgetBoundPosition(UIWidget widget, HorizontalDirection horizontalDirection, VerticalDirection verticalDirection) {
    Transform widgetTransform = widget.transform;
    Vector3 widgetLossyScale = widgetTransform.lossyScale;
    Vector3 boundPosition = widgetTransform.position;
    boundPosition.x += widget.width * widgetLossyScale.x * horizontalDirectionToMultiplicationFactor[horizontalDirection];
    boundPosition.y += widget.height * widgetLossyScale.y * verticalDirectionToMultiplicationFactor[verticalDirection];
    return boundPosition;
  }

  /// <summary>
  /// Context menu actions for trying both scroll modes on the widget assigned in the inspector.
  /// </summary>
  [ContextMenu("Focus Target Without Spring")]
  void FocusToInspectorTargetTransformWithoutSpring() {
    ScrollToGetInView(inspectorTargetWidget);
  }

  [ContextMenu("Focus Target With Spring")]
  void FocusToInspectorTargetTransformWithSpring() {
    ScrollToGetInViewWithSpring(inspectorTargetWidget);
  }

  /// <summary>
  /// Panel world position shifted by the clip region's center offset, converted to world units by
  /// the lossy scale.
  /// </summary>
  private Vector3 GetCenterPosition() {
    Vector3 centerPosition = SelfPosition;
    centerPosition.x += SelfFinalClipRegion.x * SelfLossyScale.x;
    centerPosition.y += SelfFinalClipRegion.y * SelfLossyScale.y;
    return centerPosition;
  }

  private Vector3 GetClosestPointInViewBound(Vector3 point) {
    // Clamps x and then y; the two axes are independent, so the order makes no difference.
    return GetClosestPointInViewBoundVertically(GetClosestPointInViewBoundHorizontally(point));
  }

  private Vector3 GetClosestPointInViewBound(UIWidget widget) {
    Vector3 horizontalClosestPosition = GetClosestPointInViewBoundHorizontally(widget);
    // Each pass returns the widget position with only its own axis adjusted, so x comes from the
    // horizontal pass and y from the vertical pass.
    horizontalClosestPosition.y = GetClosestPointInViewBoundVertically(widget).y;
    return horizontalClosestPosition;
  }

  private Vector3 GetClosestPointInViewBoundHorizontally(Vector3 point) {
    // Clamps x between the view's left and right edges, leaving y and z untouched.
    point.x = Mathf.Clamp(point.x, GetSelfViewBoundPosition(HorizontalDirection.Left, VerticalDirection.Mid).x, GetSelfViewBoundPosition(HorizontalDirection.Right, VerticalDirection.Mid).x);
    return point;
  }

  /// <summary>
  /// Moves the widget by however far its right edge overhangs the view's right edge; otherwise by
  /// how far its left edge overhangs on the left. Right is checked first, so a widget wider than
  /// the view ends up right-aligned. For example, with the view's right edge at 10 and the widget's
  /// right edge at 14, x shifts by -4.
  /// </summary>
  private Vector3 GetClosestPointInViewBoundHorizontally(UIWidget widget) {
    Vector3 position = widget.transform.position;

    Vector3 rightBoundPosition = GetWidgetBoundPosition(widget, HorizontalDirection.Right, VerticalDirection.Mid);
    Vector3 selfRightBoundPosition = GetSelfViewBoundPosition(HorizontalDirection.Right, VerticalDirection.Mid);
    if (rightBoundPosition.x > selfRightBoundPosition.x) {
      Vector3 closestRightBoundPosition = GetClosestPointInViewBoundHorizontally(rightBoundPosition);
      position.x += closestRightBoundPosition.x - rightBoundPosition.x;
      return position;
    }

    Vector3 leftBoundPosition = GetWidgetBoundPosition(widget, HorizontalDirection.Left, VerticalDirection.Mid);
    Vector3 selfLeftBoundPosition = GetSelfViewBoundPosition(HorizontalDirection.Left, VerticalDirection.Mid);
    if (leftBoundPosition.x < selfLeftBoundPosition.x) {
      Vector3 closestLeftBoundPosition = GetClosestPointInViewBoundHorizontally(leftBoundPosition);
      position.x += closestLeftBoundPosition.x - leftBoundPosition.x;
      return position;
    }
    return position;
  }

  private Vector3 GetClosestPointInViewBoundVertically(Vector3 point) {
    point.y = Mathf.Clamp(point.y, GetSelfViewBoundPosition(HorizontalDirection.Mid, VerticalDirection.Down).y, GetSelfViewBoundPosition(HorizontalDirection.Mid, VerticalDirection.Up).y);
    return point;
  }

  /// <summary>
  /// Vertical counterpart of the horizontal pass. The top overhang is checked before the bottom, so
  /// a widget taller than the view ends up top-aligned.
  /// </summary>
  private Vector3 GetClosestPointInViewBoundVertically(UIWidget widget) {
    Vector3 position = widget.transform.position;

    Vector3 upBoundPosition = GetWidgetBoundPosition(widget, HorizontalDirection.Mid, VerticalDirection.Up);
    Vector3 selfUpBoundPosition = GetSelfViewBoundPosition(HorizontalDirection.Mid, VerticalDirection.Up);
    if (upBoundPosition.y > selfUpBoundPosition.y) {
      Vector3 closestUpBoundPosition = GetClosestPointInViewBoundVertically(upBoundPosition);
      position.y += closestUpBoundPosition.y - upBoundPosition.y;
      return position;
    }

    Vector3 downBoundPosition = GetWidgetBoundPosition(widget, HorizontalDirection.Mid, VerticalDirection.Down);
    Vector3 selfDownBoundPosition = GetSelfViewBoundPosition(HorizontalDirection.Mid, VerticalDirection.Down);
    if (downBoundPosition.y < selfDownBoundPosition.y) {
      Vector3 closestDownBoundPosition = GetClosestPointInViewBoundVertically(downBoundPosition);
      position.y += closestDownBoundPosition.y - downBoundPosition.y;
      return position;
    }
    return position;
  }
  /// <summary>
  /// Picks the clamp from the scroll view's allowed movement. Any other movement value is logged
  /// and the target's own position is returned, which makes the scroll offset zero.
  /// </summary>
  private Vector3 GetInViewWorldPosition(Transform targetTransform) {
    if (SelfScrollView.movement == UIScrollView.Movement.Horizontal) return GetClosestPointInViewBoundHorizontally(targetTransform.position);
    if (SelfScrollView.movement == UIScrollView.Movement.Vertical) return GetClosestPointInViewBoundVertically(targetTransform.position);
    if (SelfScrollView.movement == UIScrollView.Movement.Unrestricted) return GetClosestPointInViewBound(targetTransform.position);
    LogManager.Instance.logError("Unknown movement type");
    return targetTransform.position;
  }

  /// <summary>
  /// Same dispatch as the transform overload, using the widget's edges.
  /// </summary>
  private Vector3 GetInViewWorldPosition(UIWidget widget) {
    if (SelfScrollView.movement == UIScrollView.Movement.Horizontal) return GetClosestPointInViewBoundHorizontally(widget);
    if (SelfScrollView.movement == UIScrollView.Movement.Vertical) return GetClosestPointInViewBoundVertically(widget);
    if (SelfScrollView.movement == UIScrollView.Movement.Unrestricted) return GetClosestPointInViewBound(widget);
    LogManager.Instance.logError("Unknown movement type");
    return widget.transform.position;
  }

  /// <summary>
  /// World position of a point on the view rectangle: the center plus the scaled clip size times
  /// the factors. For example, clip width 400 at scale 0.01 with Left gives center.x - 2.
  /// </summary>
  private Vector3 GetSelfViewBoundPosition(HorizontalDirection horizontalDirection, VerticalDirection verticalDirection) {
    Vector3 boundPosition = GetCenterPosition();
    boundPosition.x += SelfFinalClipRegion.z * SelfLossyScale.x * horizontalDirectionToMultiplicationFactor[horizontalDirection];
    boundPosition.y += SelfFinalClipRegion.w * SelfLossyScale.y * verticalDirectionToMultiplicationFactor[verticalDirection];
    return boundPosition;
  }

  private bool IsInView(Vector3 point) {
    return IsInViewHorizontally(point) && IsInViewVertically(point);
  }

  private bool IsInView(UIWidget widget) {
    return IsInViewHorizontally(widget) && IsInViewVertically(widget);
  }

  private bool IsInViewHorizontally(Vector3 point) {
    return point.x >= GetSelfViewBoundPosition(HorizontalDirection.Left, VerticalDirection.Mid).x && point.x <= GetSelfViewBoundPosition(HorizontalDirection.Right, VerticalDirection.Mid).x;
  }

  private bool IsInViewHorizontally(UIWidget widget) {
    return IsInViewHorizontally(GetWidgetBoundPosition(widget, HorizontalDirection.Left, VerticalDirection.Mid)) && IsInViewHorizontally(GetWidgetBoundPosition(widget, HorizontalDirection.Right, VerticalDirection.Mid));
  }

  private bool IsInViewVertically(Vector3 point) {
    return point.y >= GetSelfViewBoundPosition(HorizontalDirection.Mid, VerticalDirection.Down).y && point.y <= GetSelfViewBoundPosition(HorizontalDirection.Mid, VerticalDirection.Up).y;
  }

  private bool IsInViewVertically(UIWidget widget) {
    return IsInViewVertically(GetWidgetBoundPosition(widget, HorizontalDirection.Mid, VerticalDirection.Down)) && IsInViewVertically(GetWidgetBoundPosition(widget, HorizontalDirection.Mid, VerticalDirection.Up));
  }
  #endregion
}
