/*
 * Routes events by string key: each key maps to a MyEventListenerContent holding a multicast
 * delegate, Add and Del subscribe or unsubscribe a handler, and SendEvent passes one object to
 * every handler of that key. All three go through a lazily created MyEventListener object and
 * discard any exception, so sending to a key never added, or with no handlers left, does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyEventListenerContent
{
	public delegate void ObjectDelegate(object o);
	
	public event ObjectDelegate eventListener;

	public void Send(object o)
	{
		eventListener(o);
	}
}

public class MyEventListener : MonoBehaviour {
	private static MyEventListener instance;
	public Dictionary<string,MyEventListenerContent> dicContent = new Dictionary<string, MyEventListenerContent>();
	
	/// <summary>
	/// Set on quit so Instance stops recreating the object; the static methods then hit null and
	/// their catch blocks swallow it.
	/// </summary>
	private static bool isQuit = false;
	void OnApplicationQuit()
	{
		isQuit = true;
	}
	
	public static MyEventListener Instance
	{
		get
		{
			if (instance == null && isQuit == false) {
				instance = new GameObject("MyEventListener").AddComponent<MyEventListener>();
			}
			return instance; 
		}
	}

	public static void Add(string key, MyEventListenerContent.ObjectDelegate listener)
    {
		try
		{
	   		if (Instance.dicContent.ContainsKey(key))
			{
				Instance.dicContent[key].eventListener += listener;
	   		}
			else
			{
				MyEventListenerContent content = new MyEventListenerContent();
				content.eventListener += listener;
				
				Instance.dicContent.Add(key, content);
			}	   
   		}
		catch (System.Exception exp)
		{

		}
	}
	
	public static void Del(string key, MyEventListenerContent.ObjectDelegate listener)
	{
		try
		{
			if (Instance.dicContent.ContainsKey(key))
			{
				Instance.dicContent[key].eventListener -= listener;
			}
		}
		catch (System.Exception exp)
		{
			
		}
	}
	
	public static void SendEvent(string key, object o)
	{
		try
		{
			Instance.dicContent[key].Send(o);
		}
		catch (System.Exception exp)
		{
			
		}
	}
}
