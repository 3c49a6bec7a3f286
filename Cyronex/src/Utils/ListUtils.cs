using System.Collections.Generic;

namespace Cyronex.Utils
{
  public static class ListUtils
  {
    /// <summary>
    /// Adds item; with unique set, only when the list does not hold it yet. Returns whether it
    /// was added.
    /// </summary>
    public static bool Add<T>(this List<T> list, T item, bool unique = false)
    {
      if (unique && list.Contains(item))
        return false;
      list.Add(item);
      return true;
    }

    /// <summary>
    /// Moves the item at index from to index to, shifting the items between.
    /// </summary>
    public static void Move<T>(this IList<T> list, int from, int to)
    {
      T item = list[from];
      list.RemoveAt(from);
      list.Insert(to, item);
    }
  }
}
