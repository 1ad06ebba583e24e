/*
 * Gives each subtype T one shared asset, loaded from the Resources folders on first access and
 * cached. Access throws if no asset of T exists.
 */
using System;
using UnityEngine;

public class SingletonScriptableObject<T> : ScriptableObject where T : SingletonScriptableObject<T>
{
    private static T s_Instance;

    public static T Instance
    {
        get
        {
            if (s_Instance == null)
            {
                T[] instances = Resources.LoadAll<T>("");
                s_Instance = default(T);
                if (instances != null && instances.Length != 0)
                {
                    // With several assets, the first one LoadAll returns is used.
                    s_Instance = instances[0];
                }
                if (s_Instance == null)
                {
                    throw new Exception("Instance of '" + typeof(T).Name + "' could not be found");
                }
            }
            return s_Instance;
        }
    }
}
