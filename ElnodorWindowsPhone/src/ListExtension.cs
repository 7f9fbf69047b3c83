using System;
using System.Collections.Generic;

namespace Elnodor.WindowsPhone
{
    public static class ListExtension
    {
        /// <summary>
        /// Removes each item equal to the one before it, so a sorted list keeps one of each.
        /// </summary>
        public static void RemoveSame<T>(this List<T> list) where T : IEquatable<T>
        {
            int kept = 0;
            for (int i = 0; i < list.Count; i++)
            {
                if (kept == 0 || !list[i].Equals(list[kept - 1]))
                {
                    list[kept++] = list[i];
                }
            }
            list.RemoveRange(kept, list.Count - kept);
        }
    }
}
