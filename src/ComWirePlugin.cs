using UnityEngine;

public class ComWirePlugin : MonoBehaviour
{
	private static ComWirePlugin sComWire;

	private static string nativeJavaClassName = "com.UnityComWirePlugin.UnityComWireWrapper";

	private void Init_Obj()
	{
		// 確保連線物件物不會因載入新場景而消失
		DontDestroyOnLoad(this);

		// 把連線物件停止運作（ 不會執行 Start() and Update() ）
		enabled = false;
	}

	/// <summary>
	/// 在 Java 端需要建立連線物件
	/// </summary>
	public static void Init()
	{
		// 如果已初始化了就不再初始化
		if (sComWire)
		{
			return;
		}

		// 準備用來連線的物件
		sComWire = new GameObject("ComWirePlugin#")
				.AddComponent<ComWirePlugin> ();
		
		// 初始化連線物件
		sComWire.Init_Obj();

		// 真正在 Java 端建立連線的初始化
		_init ();

		Debug.Log ("* ComWire init");
	}

	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void onComWireOnKey(string message) {

		HanderJoystickPlugin.OnAndroidJoystickEvent (int.Parse (message));
	}

	private static void _init() {
		
		AndroidJNI.AttachCurrentThread();
		using(AndroidJavaClass jc = new AndroidJavaClass(nativeJavaClassName))
		{
			jc.CallStatic("init");
		}

	}
}
