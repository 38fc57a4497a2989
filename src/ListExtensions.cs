/*
 * List helpers for constant-time unordered removal, random in-place shuffling, and checking
 * whether an array contains an element.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ListExtensions
{
    public static void RemoveUnorderedAt<T>(this List<T> list, int index)
    {
        if (index < 0 || index >= list.Count)
        {
            throw new ArgumentOutOfRangeException();
        }

        int lastIndex = list.Count - 1;
        // The last element fills the gap: removing index 1 from [a, b, c, d] gives [a, d, c].
        list[index] = list[lastIndex];
        list.RemoveAt(lastIndex);
    }

    public static void Shuffle<T>(this IList<T> list)
    {
        var n = list.Count;
        while (n > 1)
        {
            n--;
            // Integer Random.Range excludes its max, so k runs from 0 to n inclusive, which the
            // Fisher-Yates shuffle requires.
            var k = UnityEngine.Random.Range(0, n + 1);
            var value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
    
    public static bool ContainsElement<T>(this T[] list, T element)
    {
        return Array.IndexOf(list, element) != -1;
    }
}
