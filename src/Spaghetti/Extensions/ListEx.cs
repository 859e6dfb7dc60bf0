/*
 * A List of comparable items that can pull out, in list order, the items lying strictly between
 * two bounds.
 */
using System.Collections.Generic;

namespace Spaghetti.Extensions
{
    public class ListEx<T> : List<T> where T : System.IComparable<T>
    {        
        /// <summary>
        /// Get values in list within a specified range
        /// </summary>
        public virtual T[] GetWithinRange(T startValue, T endValue)
        {
            var tmpList = new List<T>();

            for (int i = 0; i < Count; i++)
            {
                // Both bounds are exclusive, so items 1, 2, 3 with bounds 1 and 3 yield only 2,
                // and duplicates are kept.
                if (this[i].CompareTo(startValue) > 0)
                {
                    if (this[i].CompareTo(endValue) < 0)
                    {                        
                        tmpList.Add(this[i]);
                    }
                }
            }

            return tmpList.ToArray();
        }
    }
}
