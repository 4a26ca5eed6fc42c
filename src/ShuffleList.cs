/*
 * Extension that shuffles any IList in place, Fisher–Yates style.
 */
using System;
using System.Collections.Generic;

public static class ShuffleList
{
    public static void Shuffle<T>(this IList<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            // Integer Range excludes its max, so k can equal n.
            int k = UnityEngine.Random.Range(0, n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
}
