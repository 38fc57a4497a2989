using UnityEngine;

public static class GameObjectExtensions
{
    public static T GetOrAddComponent<T>(this GameObject go) where T : Component
    {
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    public static T CacheComponent<T>(this GameObject behaviour, ref T cacheVariable)
    {
        if (cacheVariable == null)
        {
            cacheVariable = behaviour.GetComponent<T>();
        }

        return cacheVariable;
    }
}
