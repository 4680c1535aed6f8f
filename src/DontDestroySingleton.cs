using System;
using UnityEngine;

/// <summary>
/// One instance per type survives scene loads. Instance finds an active one in the scene or creates
/// a GameObject named after the type.
/// </summary>
public abstract class DontDestroySingleton<T> : MonoBehaviour where T : DontDestroySingleton<T>
{
    private static T _instance;
    protected DontDestroySingleton()
    {
    }

    /// <summary>
    /// Static Singleton Property
    /// </summary>
    /// <value>The instance.</value>
    public static T Instance
    {
        get
        {
            // Instance requiered for the first time, we look for it
            if (_instance == null)
            {
                // FindObjectOfType skips inactive objects, so an inactive instance is not found
                // here.
                _instance = FindObjectOfType(typeof(T)) as T;
                // Object not found, we create a temporary one
                if (_instance == null)
                {
                    _instance = new GameObject(typeof(T).ToString(), typeof(T)).GetComponent<T>();
                    // Problem during the creation, this should not happen
                    if (_instance == null)
                    {
                        Debug.LogError("Problem during the creation of " + typeof(T));
                    }
                }

            }
            return _instance;
        }
    }

    /// <summary>
    /// Make sure the instance isn't referenced anywhere else upon quitting				
    /// </summary>
    protected virtual void OnApplicationQuit()
    {
        // After this, the next read of Instance searches the scene again and may create a new
        // object.
        _instance = null;
    }

    /// <summary>
    /// Make sure there is only one instance of the singleton.
    /// </summary>
    private void Awake()
    {
        // Instance may already have found this very object before its Awake ran.
        if (_instance == null || _instance == this)
        {
            _instance = this as T;
            // SingletonAwaked runs only for the kept instance, before it is marked to survive
            // scene loads.
            _instance.SingletonAwaked();
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Debug.Log("singleton already Awake. Destroy(this):" + gameObject.name);
            // The duplicate's whole GameObject is destroyed, not just this component.
            Destroy(gameObject);
        }
    }

    protected virtual void SingletonAwaked()
    {
    }
}
