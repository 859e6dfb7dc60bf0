using System.Collections.Generic;

namespace Spaghetti.Extensions
{
    /// <summary>
    /// A list of values kept in key order, such as the project's colour cues by time.
    /// </summary>
    public class SortedListEx<TKey, TValue> : SortedList<TKey, TValue>
    {
    }
}
