/*
 * Gives each subclass type T one shared component instance, found or made on demand. Instance
 * returns the cached reference; if it is null, it searches the scene for a T, and failing that
 * creates a temporary GameObject carrying T. OnCreate runs whenever Instance fills an empty
 * reference this way. Once the application quits, Instance returns null.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    public static string[] JobNames = { "Job1", "Job2", "Job3", "Job4", "Job5", "Job6", "BonusJob1", "BonusJob2", "BonusJob3", "", "", "", "Tutorial", "Sandbox"};
    private static T m_Instance = null;
    private static bool quitting = false; //this is needed so that you can safely dereference this MonoBehavior (even from other's OnDisable functions)

    public static bool Quitting
    {
        get { return quitting; }
    }

    public static T Instance
    {
        get
        {
            // Returning null here stops shutdown callbacks from creating a fresh temporary object
            // while the scene is torn down.
            if(quitting)
                return null;

            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType(typeof (T)) as T;

                if (m_Instance == null)
                {
                    Debug.LogWarning("No instance of " + typeof (T).ToString() + ", a temporary one is created.");

                    m_Instance = new GameObject("Temp Instance of " + typeof (T).ToString(), typeof (T)).GetComponent<T>();

                    if (m_Instance == null)
                    {
                        Debug.LogError("Problem during the creation of " + typeof (T).ToString());
                    }
                }
                m_Instance.OnCreate();
            }
            return m_Instance;
        }
    }

    private void Awake()
    {
        if (m_Instance == null)
        {
            // Only the first T to wake is kept; a later one does not replace it.
            m_Instance = this as T;
        }
    }

    public virtual void OnCreate()
    {
    }

    private void OnApplicationQuit()
    {
        quitting = true;
        m_Instance = null;
    }
}
