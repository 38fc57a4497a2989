/*
 * Component helpers: one gets or adds a component, one looks a component up lazily into a cache
 * field the caller holds.
 */
using UnityEngine;

public static class GameObjectExtensions
{
    public static T GetOrAddComponent<T>(this GameObject go) where T : Component
    {
        T component = go.GetComponent<T>();
        if (component == null)
        {
            component = go.AddComponent<T>();
        }

        return component;
    }

    public static T CacheComponent<T>(this GameObject behaviour, ref T cacheVariable)
    {
        // Because T is unconstrained, this is a reference check, so a destroyed component still in
        // the cache is returned instead of being looked up again.
        if (cacheVariable == null)
        {
            cacheVariable = behaviour.GetComponent<T>();
        }

        return cacheVariable;
    }
}
