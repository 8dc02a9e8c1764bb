/*
 * Shared helpers kept on one persistent object: TRUE/FALSE ints used for PlayerPrefs flags, a
 * random generator, delayed callbacks run as coroutines, child activation and a network check.
 * Awake keeps only the first object tagged Utillib.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = System.Random;

public class Utillib : MonoBehaviour
{
    public const int TRUE = 1;
    public const int FALSE = 0;
    public static Utillib Instance;
    private const string TAG = "Utillib";

    public Random random;

    private void Awake()
    {
        GameObject[] gameObj = GameObject.FindGameObjectsWithTag(TAG);
        if (gameObj.Length > 1)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;
            // Only the surviving instance gets a generator, so use random through Instance.
            random = new Random();
        }
    }

    public void StartWaitSecond(float timeDelay, MyTween.CallBack callBack = null)
    {
        // The coroutine runs on this object and stops if the object is disabled or destroyed
        // before the delay ends.
        StartCoroutine(WaitSecond(timeDelay, callBack));
    }

    public IEnumerator WaitSecond(float timeDelay, MyTween.CallBack callBack = null)
    {
        yield return new WaitForSeconds(timeDelay);
        if (callBack != null)
        {
            callBack();
        }
    }

    /// <summary>
    /// Unlike WaitSecond, this needs a non-null callBack, and the caller must pass the enumerator
    /// to StartCoroutine itself.
    /// </summary>
    public IEnumerator StartDelay(float timeDelay, MyTween.CallBack callBack)
    {
        yield return new WaitForSeconds(timeDelay);
        callBack();
    }

    /// <summary>
    /// Set active child cua gameObject
    /// </summary>
    /// <param name="gameObject">Game Object</param>
    /// <param name="isActive">True : Active, False: Inactive</param>
    public void SetActiveChild(GameObject gameObject, bool isActive)
    {
        // Only direct children change; deeper descendants keep their own active state.
        foreach (Transform t in gameObject.transform)
        {
            t.gameObject.SetActive(isActive);
        }
    }

    /// <summary>
    /// Kiểm tra Internet Connection
    /// Nếu không thì thông báo lỗi và return = false
    /// Nếu có thì return = true
    /// </summary>
    public bool CheckConnection()
    {
        // This reports only whether some network connection type is available, not that a server
        // can be reached.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            DEBUG.LogError(TAG, "Error. Check internet connection!");
            return false;
        }

        return true;
    }
}
