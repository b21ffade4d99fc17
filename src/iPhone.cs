/*
 * Emulates a single-finger touch API with the mouse. iTouch updates one shared touch record each
 * frame, and iPhoneInput exposes that record through static fields. Awake must run before GetTouch
 * or touches is used, because Awake allocates the one-element array. Update moves through the
 * phases Canceled, Began, Stationary or Moved, Ended and back to Canceled, with touchCount at 1
 * from the press until the frame after release. iPhoneSettings holds static strings that are all
 * initialised to "PC", along with fixed orientation and screen values.
 */
using UnityEngine;

public enum iPhoneTouchPhase
{
    Began,
    Moved,
    Stationary,
    Ended,
    Canceled
}

public enum iPhoneOrientation
{
    LandscapeLeft
}

public enum iPhoneScreenOrientation
{
    LandscapeLeft
}

public struct iPhoneTouch
{
    public int fingerId;
    public Vector2 position;
    public Vector2 positionDelta;
    public float timeDelta;
    public int tapCount;
    public iPhoneTouchPhase phase;
}

public class iPhoneSettings
{
    public static iPhoneScreenOrientation screenOrientation = iPhoneScreenOrientation.LandscapeLeft;
    public static bool screenCanDarken = true;

    public static string uniqueIdentifier = "PC";
    public static string name = "PC";
    public static string model = "PC";
    public static string systemName = "PC";
    public static string systemVersion = "PC";
}

public class iPhoneInput
{
    public static iPhoneTouch[] touches;
    public static int touchCount;
    public static bool multiTouchEnabled;
    public static iPhoneOrientation orientation;
    
    /// <summary>
    /// Ignores index and always returns the first record, the only one Awake creates; touches is
    /// null until some iTouch has run Awake, and because the record is a struct the caller receives
    /// a copy.
    /// </summary>
    public static iPhoneTouch GetTouch(int index)
    {
        return touches[0];
    }
}

public class iTouch : MonoBehaviour
{
    private Vector2 pSpeed;
    private Vector3 pLastPos;
    private bool pReleased;

    /// <summary>
    /// 初始化資訊
    /// </summary>
    void Awake()
    {
        iPhoneInput.touches = new iPhoneTouch[1];

        #region 初值化
        iPhoneInput.touches[0] = new iPhoneTouch();
        iPhoneInput.touches[0].fingerId = 0;
        iPhoneInput.touches[0].position = Input.mousePosition;
        iPhoneInput.touches[0].positionDelta = new Vector2(0.0f, 0.0f);
        // timeDelta holds the absolute Time.time of the last update to the record, not a
        // difference between times.
        iPhoneInput.touches[0].timeDelta = Time.time;
        iPhoneInput.touches[0].tapCount = 0;
        iPhoneInput.touches[0].phase = iPhoneTouchPhase.Canceled;
        //TouchCount
        iPhoneInput.touchCount = 0;
        //MultiTouchEnabled
        iPhoneInput.multiTouchEnabled = false;
        //Orientation
        iPhoneInput.orientation = iPhoneOrientation.LandscapeLeft;
        #endregion
    }

    void Update()
    {
        #region mouse event
        Vector2 mousePosition = Input.mousePosition;

        // Forces Canceled when touchCount was set to 0 outside this component while a touch was
        // still active; after Awake the phase is already Canceled, so the switch runs instead.
        if ((iPhoneInput.touchCount == 0) && (iPhoneInput.touches[0].phase != iPhoneTouchPhase.Canceled))
        {
            iPhoneInput.touches[0].timeDelta = Time.time;
            iPhoneInput.touches[0].phase = iPhoneTouchPhase.Canceled;
            iPhoneInput.touchCount = 0;
        }
        else
        {
            switch (iPhoneInput.touches[0].phase)
            {
                #region case: Canceled
                case iPhoneTouchPhase.Canceled:
                    // A press starts a touch only from Canceled, so a press made during the single
                    // Ended frame is not picked up.
                    if (Input.GetMouseButtonDown(0))
                    {
                        // Init
                        // A finger touched the screen. A new touch with Began phase is created
                        iPhoneInput.touches[0].fingerId = 0;
                        iPhoneInput.touches[0].position = mousePosition;
                        iPhoneInput.touches[0].positionDelta = new Vector2(0.0f, 0.0f);
                        iPhoneInput.touches[0].timeDelta = Time.time;
                        iPhoneInput.touches[0].tapCount = 0;
                        iPhoneInput.touches[0].phase = iPhoneTouchPhase.Began;
                        iPhoneInput.touchCount = 1;
                        // Records a release that happens in the same frame as the press, so that
                        // the Began case can still end the touch on the next frame.
                        pReleased = Input.GetMouseButtonUp(0);
                    }
                    break;
                #endregion

                #region case: Began
                // Began lasts exactly one frame, then becomes Stationary whether or not the mouse
                // moved, or Ended when the button was released on the press's frame or on this one.
                case iPhoneTouchPhase.Began:
                    // Init
                    iPhoneInput.touches[0].timeDelta = Time.time;
                    iPhoneInput.touches[0].phase = (pReleased || Input.GetMouseButtonUp(0)) ? iPhoneTouchPhase.Ended : iPhoneTouchPhase.Stationary;
                    break;
                #endregion

                #region case: Stationary
                case iPhoneTouchPhase.Stationary:

                    // Touch Position
                    if (iPhoneInput.touches[0].position != mousePosition)
                    {
                        iPhoneInput.touches[0].positionDelta.x = mousePosition.x - iPhoneInput.touches[0].position.x;
                        iPhoneInput.touches[0].positionDelta.y = mousePosition.y - iPhoneInput.touches[0].position.y;
                        iPhoneInput.touches[0].position = mousePosition;
                        iPhoneInput.touches[0].timeDelta = Time.time;
                        iPhoneInput.touches[0].phase = iPhoneTouchPhase.Moved;
                    }

                    // A release is checked after movement, so in a frame with both, Ended replaces
                    // Moved.
                    if (Input.GetMouseButtonUp(0))
                    {
                        //Touch End
                        iPhoneInput.touches[0].timeDelta = Time.time;
                        iPhoneInput.touches[0].phase = iPhoneTouchPhase.Ended;
                    }
                    break;
                #endregion

                #region case: Moved
                case iPhoneTouchPhase.Moved:

                    // Touch Position
                    if (iPhoneInput.touches[0].position != mousePosition)
                    {
                        iPhoneInput.touches[0].positionDelta.x = mousePosition.x - iPhoneInput.touches[0].position.x;
                        iPhoneInput.touches[0].positionDelta.y = mousePosition.y - iPhoneInput.touches[0].position.y;
                        iPhoneInput.touches[0].position = mousePosition;
                        iPhoneInput.touches[0].timeDelta = Time.time;
                    }
                    else
                    {
                        // A frame without movement clears the delta and returns the touch to
                        // Stationary.
                        iPhoneInput.touches[0].positionDelta = new Vector2(0.0f, 0.0f);
                        iPhoneInput.touches[0].timeDelta = Time.time;
                        iPhoneInput.touches[0].phase = iPhoneTouchPhase.Stationary;
                    }

                    if (Input.GetMouseButtonUp(0))
                    {
                        //Touch End
                        iPhoneInput.touches[0].timeDelta = Time.time;
                        iPhoneInput.touches[0].phase = iPhoneTouchPhase.Ended;
                    }
                    break;
                #endregion

                #region case: Ended
                // Ended is visible for exactly one frame before the record returns to Canceled
                // with touchCount 0.
                case iPhoneTouchPhase.Ended:
                    // Init
                    iPhoneInput.touches[0].timeDelta = Time.time;
                    iPhoneInput.touches[0].phase = iPhoneTouchPhase.Canceled;
                    iPhoneInput.touchCount = 0;
                    break;
                    #endregion
            }
        }
        #endregion
    }
}
