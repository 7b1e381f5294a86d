using System.Collections.Generic;

namespace GameRules
{
    public static class ListHelper
    {
        /// <summary>
        /// Intersects list1 and list2.
        /// </summary>
        /// <typeparam name="T">Generic parameter of list.</typeparam>
        /// <param name="list1">1st list to intersect with 2nd list.</param>
        /// <param name="list2">2nd list to intersect with 1st list.</param>
        /// <returns>New list containing elements that are in "list1" AND "list2".</returns>
        public static List<T> Intersect<T>(List<T> list1, List<T> list2)
        {
            List<T> ret = new List<T>();
            List<T> smallList = null;
            List<T> bigList = null;
            if (list1.Count < list2.Count)
            {
                smallList = list1;
                bigList = list2;
            }
            else
            {
                smallList = list2;
                bigList = list1;
            }
            foreach (T item in smallList)
            {
                if (bigList.Contains(item))
                {
                    ret.Add(item);
                }
            }
            return ret;
        }
    }
}
