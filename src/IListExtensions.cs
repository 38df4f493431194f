using System;
using System.Collections.Generic;

public static class IListExtensions
{
    /// <summary>
    /// Shuffles the element order of the specified list.
    /// </summary>
    public static void Shuffle<T>(this IList<T> ts)
    {
        // A fresh Random each call; calls in quick succession may get the same seed and the same
        // order.
        var rnd = new System.Random();
        var count = ts.Count;
        for (var i = 0; i < count - 1; i++)
        {
            // Picks from i to the end, which gives an unbiased Fisher-Yates shuffle.
            var r = rnd.Next(i, count);
            var tmp = ts[i];
            ts[i] = ts[r];
            ts[r] = tmp;
        }
    }
}
