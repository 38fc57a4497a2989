/*
 * An asset that maps each asset type to the prefabs that realise it, inheriting from a parent
 * theme. RefreshCache flattens the chain into one dictionary, root ancestor first, so this theme's
 * overrides and groups replace inherited entries. RequestAssets reads from that cache.
 * GetOverridenParentGroups and SaveParentOverrideList show the ancestors' entries with this
 * theme's overrides applied. They store back only the entries that differ from plain inheritance.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "ThemedPrefabs/New Theme")]
public class Theme : ScriptableObject
{
    [SerializeField]
    private Theme _parent;

    /// <summary>
    /// Per-type replacements for what the ancestors provide. An entry with no prefabs and
    /// inheritance turned off blocks the inherited assets.
    /// </summary>
    [SerializeField]
    private Entry[] _parentOverride;

    [SerializeField]
    private Group[] _groups;

    public Group[] Groups
    {
        get
        {
            return _groups;
        }
    }

    public Theme Parent
    {
        get
        {
            return _parent;
        }
    }

    public IEnumerable<KeyValuePair<ThemedAssetType, ThemedAsset[]>> Entries
    {
        get
        {
            if(_cache == null)
            {
                RefreshCache();
            }
            return _cache;
        }
    }

    [Serializable]
    public class Group
    {
        public string Name;
        public Entry[] Entries;
    }

    [Serializable]
    public class Entry
    {
        public ThemedAssetType Type;
        public ThemedAsset[] Prefabs;

        public bool InheritParentAssets = true;
    }

    /// <summary>
    /// Filled when the asset is enabled. Edits to entries or parents show up only after
    /// RefreshCache runs again.
    /// </summary>
    private Dictionary<ThemedAssetType, ThemedAsset[]> _cache = new Dictionary<ThemedAssetType, ThemedAsset[]>();
    private void OnEnable()
    {
        RefreshCache();
    }

    public ThemedAsset[] RequestAssets(ThemedAssetType type)
    {
        if(type == null)
        {
            return new ThemedAsset[0];
        }

        // A type missing from the cache leaves result null, which is logged and then returned. A
        // blocked type yields an empty array, and a null type returns an empty array without
        // logging.
        _cache.TryGetValue(type, out ThemedAsset[] result);

        if (result == null || result.Length == 0)
        {
            Debug.LogError("The theme " + name + " is missing the assets of type " + type.ToString());
        }

        return result;
    }

    public void RefreshCache()
    {
        _cache.Clear();
        RefreshCacheRecursive(this, _cache, 0);     
    }

    private void RefreshCacheRecursive(Theme theme, Dictionary<ThemedAssetType, ThemedAsset[]> cache, int depth)
    {
        // Depth counts parent steps. Cutting the chain beyond 10 ancestors also ends a parent
        // cycle.
        if (depth > 10)
        {
            Debug.LogErrorFormat(this, "More than 10 parents in Theme {0}. This is most likely an infinite loop. Breaking out", name);
            return;
        }

        if (theme.Parent != null)
        {
            // Ancestors are applied first, so their entries are the ones that later writes
            // replace.
            RefreshCacheRecursive(theme.Parent, cache, depth + 1);
        }

        // A theme's overrides are applied before its own groups, so a group entry with prefabs for
        // the same type wins.
        foreach (Entry e in theme._parentOverride)
        {
            if (e.Type == null)
            {
                continue;
            }

            // There are three cases. With no prefabs and inheritance on, the ancestors' value is
            // kept. With prefabs, they replace it. With no prefabs and inheritance off, an empty
            // array is stored.
            if (e.InheritParentAssets && e.Prefabs.Length == 0)
            {
                // use the parent's assets by not overriding them
                continue;
            }

            if (e.Prefabs.Length > 0)
            {
                cache[e.Type] = VerifyAssets(e.Type, e.Prefabs, theme);
            }
            else
            {
                // set to 0 so we can recognize that we've overriden it (since it could come from a deeper parent)
                cache[e.Type] = new ThemedAsset[0];
            }
        }

        foreach(Group g in theme._groups)
        {
            foreach(Entry e in g.Entries)
            {
                // Group entries with no prefabs add nothing and leave any inherited value in
                // place.
                if(e.Type == null || e.Prefabs.Length == 0)
                {
                    continue;
                }

                cache[e.Type] = VerifyAssets(e.Type, e.Prefabs, theme);
            }
        }
    }

    /// <summary>
    /// Returns the input array itself when it holds no nulls. Otherwise it logs and returns a
    /// compacted copy in the original order; for example, 4 slots with 1 null give 3 elements.
    /// </summary>
    private ThemedAsset[] VerifyAssets(ThemedAssetType type, ThemedAsset[] prefabs, Theme theme)
    {
        int missing = 0;

        foreach(var prefab in prefabs)
        {
            if(prefab == null)
            {
                ++missing;
            }
        }

        if(missing == 0)
        {
            return prefabs;
        }

        Debug.LogError(theme + ": Null ThemeAsset found for asset type " + type, theme);

        var cleanPrefabs = new ThemedAsset[prefabs.Length - missing];
        int count = 0;
        for(int i = 0; i < prefabs.Length; ++i)
        {
            if (prefabs[i] != null)
            {
                cleanPrefabs[count] = prefabs[i];
                ++count;
            }
        }

        return cleanPrefabs;
    }

    /// <summary>
    /// Builds fresh Group and Entry copies for every group of every ancestor, nearest ancestor
    /// first. Each entry is filled from this theme's matching override, or else becomes an
    /// inheriting entry with no prefabs. A type used by several ancestors appears once for each
    /// occurrence.
    /// </summary>
    public List<Group> GetOverridenParentGroups()
    {
        List<Group> result = new List<Group>();
        var parent = Parent;
        int depth = 0;
        while (parent != null)
        {
            foreach(var g in parent.Groups)
            {
                Group resultGroup = new Group();
                resultGroup.Name = g.Name;

                List<Entry> entries = new List<Entry>();
                foreach(var entry in g.Entries)
                {
                    Entry resultEntry = new Entry();
                    resultEntry.Type = entry.Type;

                    // check if we we have an override
                    var myOverride = Array.Find(_parentOverride, (Entry m) => { return m.Type == entry.Type; } );
                    if(myOverride != null)
                    {
                        resultEntry.InheritParentAssets = myOverride.InheritParentAssets;
                        resultEntry.Prefabs = myOverride.Prefabs;
                    }
                    else
                    {
                        resultEntry.InheritParentAssets = true;
                        resultEntry.Prefabs = new ThemedAsset[0];
                    }

                    entries.Add(resultEntry);
                }

                resultGroup.Entries = entries.ToArray();                
                result.Add(resultGroup);
            }

            parent = parent.Parent;
            ++depth;

            // Caps the walk at 11 ancestors.
            if (depth > 10) // to avoid infinite loops in case of circular references...
            {
                Debug.LogErrorFormat(this, "More than 10 parents in Theme {0}. This is most likely an infinite loop. Breaking out", name);
                break;
            }
        }

        return result;
    }

    public void SaveParentOverrideList(Group[] groups)
    {       
        List<Entry> list = new List<Entry>();
        foreach(Group g in groups)
        {
            foreach(Entry e in g.Entries)
            {
                // Keeps only real overrides: entries with prefabs, or with inheritance turned off.
                // Plain inheriting entries are dropped. The cache is not refreshed here.
                if (e.Prefabs.Length > 0 || !e.InheritParentAssets)
                {
                    list.Add(e);
                }
            }
        }
        _parentOverride = list.ToArray();
    }

}
