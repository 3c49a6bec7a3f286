using System;
using System.Collections.Generic;
using System.Threading;

namespace Cyronex.Utils.DesignPatterns
{
  /// <summary>
  /// What Stop does with items still waiting in the queue.
  /// </summary>
  public enum PendingItemAction
  {
    /// <summary>
    /// Drop them; only the item being processed is finished.
    /// </summary>
    Forget
  }

  /// <summary>
  /// A queue worked off by one background thread, one item at a time, in order. An exception
  /// thrown by ProcessItem is logged and the thread goes on with the next item.
  /// </summary>
  public abstract class ThreadedQueueBase<T>
  {
    private readonly Queue<T> queue = new Queue<T>();
    private Thread thread;
    private bool stopping;
    private bool processing;
    private T current;

    protected abstract void ProcessItem(T item);

    public void Start()
    {
      lock (queue)
      {
        if (thread != null)
          return;
        stopping = false;
        thread = new Thread(Run) { IsBackground = true, Name = GetType().Name };
      }
      thread.Start();
    }

    public void EnqueueItem(T item)
    {
      lock (queue)
      {
        queue.Enqueue(item);
        Monitor.Pulse(queue);
      }
    }

    /// <summary>
    /// Whether a waiting item, or the one being processed, matches.
    /// </summary>
    public bool ContainsItem(Predicate<T> match)
    {
      lock (queue)
      {
        if (processing && match(current))
          return true;
        foreach (T item in queue)
        {
          if (match(item))
            return true;
        }
        return false;
      }
    }

    /// <summary>
    /// Tells the thread to end once the item being processed, if any, is finished; does not
    /// wait for that.
    /// </summary>
    public void Stop(PendingItemAction action)
    {
      lock (queue)
      {
        if (action == PendingItemAction.Forget)
          queue.Clear();
        stopping = true;
        thread = null;
        Monitor.Pulse(queue);
      }
    }

    private void Run()
    {
      while (true)
      {
        lock (queue)
        {
          while (queue.Count == 0 && !stopping)
            Monitor.Wait(queue);
          if (stopping)
            return;
          current = queue.Dequeue();
          processing = true;
        }
        try
        {
          ProcessItem(current);
        }
        catch (Exception e)
        {
          Logger.Logger.Error("Processing of a queued item failed: " + e);
        }
        finally
        {
          lock (queue)
          {
            processing = false;
            current = default(T);
          }
        }
      }
    }
  }
}
