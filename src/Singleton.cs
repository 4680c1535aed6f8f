/*
 * Two lazy singleton bases. SingletonMono finds an existing component of type T in the scene, or
 * creates a new GameObject carrying one. In Awake it keeps the first instance, runs
 * SingletonAwaked for it, and destroys the GameObjects of later duplicates. Singleton creates a
 * plain T with new on first access, and its constructor calls the virtual Init.
 */
using UnityEngine;

public abstract class SingletonMono <T> : MonoBehaviour where T : SingletonMono <T> 
{
    static T mInstance;
 
    public static T Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = FindObjectOfType(typeof(T)) as T;
 
                if (mInstance == null)
                {
                    // The GameObject constructor adds T as a component and names the object after
                    // the type.
                    GameObject instanceObject = new GameObject (typeof (T).ToString(), typeof (T));
                    mInstance = instanceObject.GetComponent<T>();
                    if (mInstance == null)
                    {
                        Debug.LogError ("Problem during the creation of " + typeof(T).ToString());
                    }
                } 
            }
            return mInstance;
        }
    }
 
    void Awake ()
    {
        // Instance may already have found this very object before its Awake ran.
        if (mInstance == null || mInstance == this)
        {
            mInstance = this as T;
            // SingletonAwaked is the subclass setup hook and runs only for the kept instance.
            mInstance.SingletonAwaked();
        }
        else
        {
            Debug.Log("singleton already Awake. Destroy(this):" + gameObject.name);
            // The whole GameObject is destroyed, not only this component.
            Destroy(gameObject);
        }
    }

    void OnApplicationQuit ()
    {
        // Clearing on quit makes the next Instance access search or create again.
        mInstance = null;
    }

    virtual protected void SingletonAwaked ()
    {

    }
}

public abstract class Singleton<T> where T : class, new()
{
    static T mInstance;

    public static T Instance
    {
        get
        {
            if (mInstance == null)
            {
                // Created on first access through the parameterless constructor that the new()
                // constraint requires.
                mInstance = new T();
            }

            return mInstance;
        }
    }

    protected Singleton ()
    {
        // Init runs from the base constructor, before any derived constructor body executes.
        Init();
    }

    virtual protected void Init ()
    {

    }
}
