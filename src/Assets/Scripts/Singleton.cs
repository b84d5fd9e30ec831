/*
 * Keeps one instance per T across scenes. The first Awake stores itself and survives loads, and
 * later copies destroy their GameObject. Instance fetches T from the stored object.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static Singleton<T> _instance = null;

    public static T Instance
    {
        get { return _instance.GetComponent<T>(); }
    }


    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
}
