/*
 * Turns single-finger touch into Signal events. It sends TouchBegin when a touch starts,
 * TouchDownAlt on every frame it is held, and TouchEnd with the last tracked point on release.
 * Escape sends BackButtonPressed. Swiping latches true once the finger moves farther than
 * mDragTolerance from where it went down, and both flags clear on release.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
    public float mDragTolerance;
    bool mTouching = false;
    bool mSwiping = false;

    Vector2 mLastTouchPoint;
    Vector2 mTouchBeginPoint;
    Vector2 mTouchDown;

    public Vector2 TouchDownPosition
    {
        get { return mTouchDown; }
    }

    public static bool Touching
    {
        get { return Instance.mTouching; }
    }

    public static bool Swiping
    {
        get { return Instance.mSwiping; }
    }

    private static InputManager _instance;
    public static InputManager Instance
    {
        get {
            // Searches for the "Managers" object on each access until a component is found. If no
            // such object exists, GetComponent is called on null and throws.
            if ( _instance == null )
            {
                _instance = GameObject.Find( "Managers" ).GetComponent<InputManager>();
            }
            return _instance;
        }
    }

    private void Awake()
    {
        // With multi-touch off, touchCount stays at 0 or 1, so CheckTouchInputs tracks one finger.
        Input.multiTouchEnabled = false;
    }

    private void Update()
    {
        CheckTouchInputs();
        CheckKeyboardInputs();
    }

    private void CheckMouseInputs()
    {
        if ( Input.GetMouseButton( 0 ) )
        {
            TouchDown( Input.mousePosition );
        }
        else if ( mTouching )
        {
            OnTouchEnd();
            mTouching = false;
            mSwiping = false;
        }
    }

    private void CheckTouchInputs()
    {
        // Any count other than exactly one ends a touch in progress. TouchEnd is sent before the
        // flags clear.
        if ( Input.touchCount == 1 )
        {
            TouchDown( Input.GetTouch( 0 ).position );
        }
        else if ( mTouching )
        {
            OnTouchEnd();
            mTouching = false;
            mSwiping = false;
        }
    }

    private void OnTouchEnd()
    {
        Signal.Send<Vector2>( "TouchEnd" , mLastTouchPoint );
    }

    private void OnTouchBegin(Vector2 point)
    {
        Signal.Send<Vector2>("TouchBegin", point);
    }

    private void CheckKeyboardInputs()
    {
        if ( Input.GetKeyDown( KeyCode.Escape ) )
        {
            OnBackButtonPressed();
        }
    }
    private void OnBackButtonPressed()
    {
        Signal.Send( "BackButtonPressed" );
    }

    /// <summary>
    /// Returns the stored previous point, not a difference, and replaces it with the current touch.
    /// It reads Input.GetTouch(0), so a touch must be present while mTouching is true.
    /// </summary>
    public Vector2 DeltaLastTouchPosition()
    {
        if ( mTouching )
        {
            Vector2 previousPoint = mLastTouchPoint;
            mLastTouchPoint = Input.GetTouch( 0 ).position;
            return previousPoint;
        }
        else
        {
            return Vector2.zero;
        }
    }

    public Vector2 TouchBeginPoint()
    {
        return mTouchBeginPoint;
    }

    public Vector2 CurrentTouchPoint()
    {
        if ( mTouching )
        {
            return Input.GetTouch( 0 ).position;
        }
        else
        {
            Debug.LogError( "CurrentTouchPoint was called when TouchCount == 0, this is bad and needs to be fixed" );
            return Vector2.zero;
        }
    }

    /// <summary>
    /// The first frame records the begin, last and down points and sends TouchBegin. Later frames
    /// advance mLastTouchPoint. Example: tolerance 20, down at (100,100) and now at (115,115) gives
    /// a distance of about 21.2, so swiping becomes true and stays true until release.
    /// </summary>
    private void TouchDown( Vector2 point )
    {
        if ( !mTouching )
        {
            mTouchBeginPoint = point;
            mLastTouchPoint = point;
            mTouchDown = point;
            OnTouchBegin(point);
        }
        else
        {
            DeltaLastTouchPosition();
        }
        mTouching = true;
        if ( Vector2.Distance( mTouchDown , point ) > mDragTolerance )
        {
            mSwiping = true;
        }

        Signal.Send<Vector2>( "TouchDownAlt" , point );
    }
}
