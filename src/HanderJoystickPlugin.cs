/*
 * Relays Android joystick key codes to listeners through static events. Each incoming code first
 * raises onJoystickEnable with true and then onJoystickEvent with the code. Events with no
 * subscribers are skipped.
 */
using UnityEngine;

public class HanderJoystickPlugin
{
	public delegate void EventType_Bool(bool b);
	public delegate void EventType_Int(int i);

    /// <summary>
    /// Runs on the first use of this class and sets up the native bridge only outside the editor.
    /// </summary>
    static bool m_isInitialed = initialPlugin();
	
	public static event EventType_Bool onJoystickEnable;
	public static event EventType_Int onJoystickEvent;
	
	private static bool initialPlugin(){
		
		if(!Application.isEditor){
            ComWirePlugin.Init();
        }
		
		return true;
	}

	private static void OnJoystickEnable() {
		if (onJoystickEnable != null) {
			onJoystickEnable(true);
		}
	}
	private static void OnJoystickDisable() {
		if (onJoystickEnable != null) {
			onJoystickEnable(false);
		}
	}
	
	public static void OnAndroidJoystickEvent(int iKeyCmd) {
        OnJoystickEnable();
        OnJoystickEvent(iKeyCmd);
    }

    private static void OnJoystickEvent(int iKeyCmd)
    {
        if (onJoystickEvent != null)
        {
            onJoystickEvent(iKeyCmd);
        }
    }
}
