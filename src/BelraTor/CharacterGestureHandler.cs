/*
 * Turns the per-frame touches a character receives into gesture events. The gesture's running
 * state lives in variables of a PlayMaker FSM named CharacterGestureFSM on the same object.
 * HandleCharacterInput first builds a GestureData snapshot, which also adds the touch's delta to
 * the FSM's running totals, and then branches on the touch phase. A begin records the start
 * position; a move or stationary touch may latch an initial slide direction and scroll the camera;
 * an end or cancel may fire a tap or a final camera slide. The FSM's active state name decides the
 * camera and tap cases, and subscribers receive the matching events.
 */
using UnityEngine;
using System;
using FluxCore;
using static CharacterPartInputReceiver;
using static Extensions;

 

public class CharacterGestureHandler : MonoBehaviour, ICharacterInputHandler
{
  
    #region Private Variables

    /// <summary>
    /// Found on the main camera at first use and then cached; it scrolls the camera while the FSM
    /// is in its CameraMovement state.
    /// </summary>
    CameraScrollController cameraScrollController;

    PlayMakerFSM gestureFsm;
    #endregion Private Variables

 

    #region Properties
    CameraScrollController CameraScrollController
    {
        get
        {
            if ( cameraScrollController == null )
            {
                cameraScrollController = Camera.main.GetComponent<CameraScrollController>();
            }

            return cameraScrollController;
        }
    }

    PlayMakerFSM GestureFsm
    {
        get
        {
            if ( gestureFsm == null )
            {
                // Looked up by name once and cached; every gesture variable and event below goes
                // through this FSM, so the object must carry an FSM with this name.
                gestureFsm = gameObject.GetPlayMakerFsm( "CharacterGestureFSM" );
            }

            return gestureFsm;
        }
    }

    /// <summary>
    /// Read from the FSM on each access, so a change made in the FSM applies to the next moved
    /// touch. It is compared against the accumulated absolute travel, not the straight-line
    /// distance.
    /// </summary>
    float TouchDirectionInitialAssignTreshold => GestureFsm.FsmVariables.GetFsmFloat( "TouchDirectionInitialAssignTreshold" ).Value;
    #endregion Properties

 

    #region Events
    /// <summary>
    /// Each event starts with an empty handler, so raising it with no subscribers does nothing.
    /// </summary>
    public event Action<GestureData> OnSlideBegin = delegate ( GestureData gestureData ) { };
    public event Action<GestureData> OnTap = delegate ( GestureData gestureData ) { };
    public event Action<GestureData> OnTouchBegin = delegate ( GestureData gestureData ) { };
    public event Action<GestureData> OnTouchEnd = delegate ( GestureData gestureData ) { };
    public event Action<GestureData> OnTouchMove = delegate ( GestureData gestureData ) { };
    #endregion Events

 

    #region Public Methods

    public void AddDelegate ( ICharacterGestureEventSubscriber characterGestureEventSubscriber )
    {
        if ( characterGestureEventSubscriber == null )
        {
            LogManager.Instance.logError( "Given CharacterGestureEventSubscriber is null", LogPriority.High );
            return;
        }

        // Removing first means that calling AddDelegate twice for the same subscriber still leaves
        // one subscription per event, not two.
        RemoveDelegate( characterGestureEventSubscriber );

        OnTouchBegin += characterGestureEventSubscriber.OnTouchBegin;
        OnTouchMove += characterGestureEventSubscriber.OnTouchMove;
        OnTouchEnd += characterGestureEventSubscriber.OnTouchEnd;
        OnSlideBegin += characterGestureEventSubscriber.OnSlideBegin;
        OnTap += characterGestureEventSubscriber.OnTap;
    }

    public void HandleCharacterInput ( Touch touch, PartType partType )
    {
        // Built before any phase handling, so every phase adds this touch's delta to the FSM
        // totals and reads the start position stored by earlier touches.
        GestureData gestureData = ProcessTouchAndGenerateGestureData( touch, partType );

        if ( touch.phase == TouchPhase.Began ) // First Touch
        { 
            GestureFsm.SendEvent( "TouchBegin" );

            Vector3 touchStartPosition = touch.position;
            // Stored in the FSM so that later snapshots can report where the gesture began. The
            // local copy is patched because the snapshot above was read before this write.
            GestureFsm.FsmVariables.GetFsmVector3( "TouchStartPosition" ).Value = touchStartPosition;
            gestureData.touchStartPosition = touchStartPosition;

            if ( OnTouchBegin != null )
            {
                OnTouchBegin( gestureData );
            }
        }
        else if ( ( touch.phase == TouchPhase.Moved ) || ( touch.phase == TouchPhase.Stationary ) )
        {
            // May latch the slide direction and send the slide events before subscribers get
            // OnTouchMove.
            TouchMoved( gestureData );

            if ( OnTouchMove != null )
            {
                OnTouchMove( gestureData );
            }
        }
        else if ( ( touch.phase == TouchPhase.Ended ) || ( touch.phase == TouchPhase.Canceled ) )
        {
 
            // States are checked before TouchEnd is sent, since that event may move the FSM out of
            // CameraMovement or HoldWithTap. This gives the camera one last slide from the ending
            // touch.
            if ( GestureFsm.ActiveStateName == "CameraMovement" )
            {
                CameraScrollController.SlideCamera( gestureData.lastTouch, false );
            }

            // A tap is reported only when the FSM is in HoldWithTap at release; a release in any
            // other state ends without OnTap.
            if ( GestureFsm.ActiveStateName == "HoldWithTap")
            {
                if(OnTap != null)
                {
                    OnTap( gestureData );
                }
            }
            GestureFsm.SendEvent( "TouchEnd" );

            if ( OnTouchEnd != null )
            {
                OnTouchEnd( gestureData );
            }

        }

    }

    public void RemoveDelegate ( ICharacterGestureEventSubscriber characterGestureEventSubscriber )
    {
        if ( characterGestureEventSubscriber == null )
        {
            LogManager.Instance.logError( "Given CharacterGestureEventSubscriber is null", LogPriority.High );
            return;
        }

        // Unsubscribes each of the five handlers; removing a handler that was never added leaves
        // that event unchanged.
        OnTouchBegin -= characterGestureEventSubscriber.OnTouchBegin;
        OnTouchMove -= characterGestureEventSubscriber.OnTouchMove;
        OnTouchEnd -= characterGestureEventSubscriber.OnTouchEnd;
        OnSlideBegin -= characterGestureEventSubscriber.OnSlideBegin;
        OnTap -= characterGestureEventSubscriber.OnTap;
    }

    #endregion Public Methods

 

    #region Private Methods

    GestureData ProcessTouchAndGenerateGestureData ( Touch touch, PartType partType )
    {
        // The flag comes from the FSM, so it persists across touches until the FSM clears it.
        bool isTouchDirectionInitialAssigned = GestureFsm.FsmVariables.GetFsmBool( "IsTouchDirectionInitialAssigned" ).Value;
        // The compound assignment writes the sum back to the FSM variable and yields the new
        // total, so the signed running travel grows by this touch's delta. Example: deltas (5,2)
        // and then (-3,4) give (2,6).
        Vector3 touchPositionDelta = GestureFsm.FsmVariables.GetFsmVector3( "TouchPositionDelta" ).Value
            += new Vector3( touch.deltaPosition.x, touch.deltaPosition.y, 0 );
        // The absolute travel only grows: the same deltas give (8,6), magnitude 10, even though
        // the net travel is only about 6.3.
        Vector3 touchPositionAbsoluteDelta = GestureFsm.FsmVariables.GetFsmVector3( "TouchPositionAbsoluteDelta" ).Value
            += new Vector3( Mathf.Abs( touch.deltaPosition.x ), Mathf.Abs( touch.deltaPosition.y ), 0 );
        // Direction of the net travel. Unity returns a zero vector when the travel is zero, as on
        // a touch that has not yet moved.
        Vector3 initialTouchDirection = touchPositionDelta.normalized;
        Vector3 touchStartPosition = GestureFsm.FsmVariables.GetFsmVector3( "TouchStartPosition" ).Value;
 

        return new GestureData
        {
            lastTouch = touch,
            isTouchDirectionInitialAssigned = isTouchDirectionInitialAssigned,
            initialTouchDirection = initialTouchDirection,
            touchPositionDelta = touchPositionDelta,
            touchPositionAbsoluteDelta = touchPositionAbsoluteDelta,
            touchTargetPartType = partType,
            touchStartPosition = touchStartPosition,
        };
    }

    void TouchMoved ( GestureData gestureData )
    {
        if ( !gestureData.isTouchDirectionInitialAssigned )
        {
            // Latches once: when the accumulated absolute travel reaches the threshold, the
            // current net direction becomes the initial direction. Example: with a threshold of
            // 20, absolute travel (12,16) has magnitude 20 and latches, and net travel (12,-16)
            // gives the direction (0.6,-0.8).
            if ( gestureData.touchPositionAbsoluteDelta.magnitude >= TouchDirectionInitialAssignTreshold )
            {
                // Also set on this copy because InitialGestureSlideAxes returns None while the
                // flag is false. The FSM copy stops later touches from latching again.
                GestureFsm.FsmVariables.GetFsmBool( "IsTouchDirectionInitialAssigned" ).Value = gestureData.isTouchDirectionInitialAssigned = true;
                GestureFsm.FsmVariables.GetFsmVector3( "TouchDirectionInitial" ).Value = gestureData.initialTouchDirection;

                // For (0.6,-0.8) the angle to the right axis is about 53 degrees, which is above
                // 15, so this is a vertical slide.
                if ( gestureData.InitialGestureSlideAxes == GestureData.GestureSlideAxis.HorizontalSlide )
                {
                    GestureFsm.SendEvent( "HorizontalTouchSlide" );
                }
                else if ( gestureData.InitialGestureSlideAxes == GestureData.GestureSlideAxis.VerticalSlide )
                {
                    GestureFsm.SendEvent( "VerticalTouchSlide" );
                }
                else
                {
                    LogManager.Instance.logError( "Unknown Slide Axis captured on GestureData", LogPriority.High );
                }

                if ( OnSlideBegin != null )
                {
                    OnSlideBegin( gestureData );
                }
            }
        }

        // Runs on every moved or stationary touch, latched or not, so the camera follows the
        // finger while the FSM stays in CameraMovement.
        if ( GestureFsm.ActiveStateName == "CameraMovement" )
        {
            CameraScrollController.SlideCamera( gestureData.lastTouch, false );
        }
    }

 

    #endregion Private Methods

 

    #region Public Struct

    /// <summary>
    /// A per-touch snapshot. Its three Initial properties are derived from initialTouchDirection,
    /// and each returns None until the direction has been latched.
    /// </summary>
    public struct GestureData
    {
        // Properties
        public enum GestureHorizontalDirection { None, Left, Right };
        public enum GestureSlideAxis { None, VerticalSlide, HorizontalSlide };
        public enum GestureVerticalDirection { None, Up, Down };

        /// <summary>
        /// Shared by all instances: slides within 15 degrees of the horizontal axis count as
        /// horizontal, and all others count as vertical.
        /// </summary>
        static float horizontalTresholdAngle = 15; // In Degrees 

        public GestureHorizontalDirection InitialGestureHorizontalDirection
        {
            get
            {
                if ( !isTouchDirectionInitialAssigned )
                {
                    return GestureHorizontalDirection.None;
                }

                // An x of exactly zero counts as Right; a latched (0.6,-0.8) also reads Right.
                if ( initialTouchDirection.x >= 0 )
                {
                    return GestureHorizontalDirection.Right;
                }
                else
                {
                    return GestureHorizontalDirection.Left;
                }
            }
        }

        public GestureSlideAxis InitialGestureSlideAxes
        {
            get
            {
                if ( !isTouchDirectionInitialAssigned )
                {
                    return GestureSlideAxis.None;
                }

                // Vector3.Angle is unsigned, so (0.6,-0.8) and (0.6,0.8) both measure about 53
                // degrees here.
                if ( Vector3.Angle( Vector3.right, initialTouchDirection.Absolute() ) <= horizontalTresholdAngle )
                {
                    return GestureSlideAxis.HorizontalSlide;
                }
                else
                {
                    return GestureSlideAxis.VerticalSlide;
                }
            }
        }

        public GestureVerticalDirection InitialGestureVerticalDirection
        {
            get
            {
                if ( !isTouchDirectionInitialAssigned )
                {
                    return GestureVerticalDirection.None;
                }

                // A y of exactly zero counts as Up; (0.6,-0.8) reads Down.
                if ( initialTouchDirection.y >= 0 )
                {
                    return GestureVerticalDirection.Up;
                }
                else
                {
                    return GestureVerticalDirection.Down;
                }
            }
        }

        // Variables
        public Vector3 initialTouchDirection;
        public bool isTouchDirectionInitialAssigned;
        public Touch lastTouch;
        public Vector3 touchPositionAbsoluteDelta;
        public Vector3 touchPositionDelta;
        public Vector3 touchStartPosition;
        public PartType touchTargetPartType;
    }
    #endregion Public Struct
}
