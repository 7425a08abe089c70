/*
 * Stores the first instance of each subclass that runs Awake in the static Instance; later
 * instances leave it unchanged. Subclasses that override Awake must call base.Awake.
 */
using UnityEngine;

public class SingletonBehaviour<T> : MonoBehaviour where T : SingletonBehaviour<T>
{
    public static T Instance { get; private set; }

    public virtual void Awake()
    {
        if (Instance != null) return;

        Instance = this as T;

    }
}
