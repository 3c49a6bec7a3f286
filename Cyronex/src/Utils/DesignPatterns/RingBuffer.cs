using System.Collections;
using System.Collections.Generic;

namespace Cyronex.Utils.DesignPatterns
{
  /// <summary>
  /// Keeps the last Capacity items added; enumerates them oldest first. Add and enumeration may
  /// run on different threads (enumeration walks a snapshot).
  /// </summary>
  public class RingBuffer<T> : IEnumerable<T>
  {
    private readonly T[] items;
    private int start;
    private int count;

    public RingBuffer(int capacity)
    {
      items = new T[capacity];
    }

    public int Capacity => items.Length;

    /// <summary>
    /// Adds the item, dropping the oldest one when the buffer is full.
    /// </summary>
    public void Add(T item)
    {
      lock (items)
      {
        items[(start + count) % items.Length] = item;
        if (count < items.Length)
          count++;
        else
          start = (start + 1) % items.Length;
      }
    }

    public IEnumerator<T> GetEnumerator()
    {
      var snapshot = new List<T>();
      lock (items)
      {
        for (int i = 0; i < count; i++)
          snapshot.Add(items[(start + i) % items.Length]);
      }
      return snapshot.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
