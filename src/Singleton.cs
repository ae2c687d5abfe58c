using UnityEngine;

/// <summary>
/// Keeps the first instance to wake as Instance; later ones leave it unchanged.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance;

    void Awake()
    {
        if (!Instance)
        {
            Instance = this as T;
        }
    }
}
