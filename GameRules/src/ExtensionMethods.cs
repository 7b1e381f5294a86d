/*
 * List helpers: Pop takes the last element off a list, and Shuffle reorders a list in place by
 * calling Swap once per index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameRules
{
    public static class ExtensionMethods
    {
        public static T Pop<T>(this List<T> theList)
        {
                var val = theList[theList.Count - 1];
                theList.RemoveAt(theList.Count - 1);
                return val;
        }

        public static void Shuffle<T>(this IList<T> list, Random rnd)
        {
            // Each index i swaps with a random index in [i, Count), which is a Fisher–Yates pass;
            // an empty list is left unchanged.
            for (var i = 0; i < list.Count; i++)
                list.Swap(i, rnd.Next(i, list.Count));
        }

        public static void Swap<T>(this IList<T> list, int i, int j)
        {
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }

    }
}
