/*
 * Lets code without its own MonoBehaviour start coroutines through one lazily created host object.
 */
using System.Collections;
using UnityEngine;

public class StaticCoroutine : MonoBehaviour {

    static StaticCoroutine mInstance = null;
    public static StaticCoroutine Instance {
        get {
            if (mInstance == null) {
                // Created on first use; if the object is destroyed, its coroutines stop and the
                // next access builds a new one.
                mInstance = new GameObject("StaticCoroutine#").AddComponent<StaticCoroutine>();
            }
            return mInstance;
        }
    }

    //call this static method to start the coroutine:
    public static Coroutine AddCoroutine(IEnumerator routine) {
        return Instance.StartCoroutine(routine);
    }

}
