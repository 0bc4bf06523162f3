/*
 * Wraps task creation behind IThreadHelper through one lazily created instance. Run starts work on
 * the thread pool, and CreateTask builds a task without starting it. The ContinueWith overloads
 * forward to Task.ContinueWith, and RunParallel starts one Run task per element, then blocks until
 * all have ended and disposes them.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Siemens.TechTrace.Editor.Common.Threading
{
  /// <summary>
  /// Implementation of IThreadHelper.
  /// The implementation will create tasks with the same options which are the default on client side.
  /// </summary>
  internal class ThreadHelper : IThreadHelper
  {
    private static IThreadHelper s_ThreadHelper;

    private static readonly int s_ThreadLimit = Environment.ProcessorCount;


    public static IThreadHelper Instance => s_ThreadHelper ?? (s_ThreadHelper = new ThreadHelper());

    private ThreadHelper()
    {
    }

    /// <inheritdoc/>
    public Task CreateTask(Action action)
    {
      // Not started; it runs only after the caller calls Start.
      return new Task(action);
    }

    /// <inheritdoc/>
    public Task ContinueWith(Task baseTask, Action<Task> action, TaskContinuationOptions continuationOptions,
      TaskScheduler taskScheduler, CancellationToken token)
    {
      return baseTask.ContinueWith(action, token, continuationOptions, taskScheduler);
    }

    /// <inheritdoc/>
    public Task ContinueWith(Task baseTask, Action<Task> action, TaskContinuationOptions continuationOptions)
    {
      return baseTask.ContinueWith(action, continuationOptions);
    }

    /// <inheritdoc/>
    public Task Run(Action action)
    {
      // Naming TaskScheduler.Default keeps the work on the thread pool even when called from
      // inside a task on another scheduler, which StartNew would otherwise pick up as
      // TaskScheduler.Current.
      return Task.Factory.StartNew(action, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
    }

    /// <inheritdoc/>
    public void RunParallel<T>(IEnumerable<T> elements, Action<T> action)
    {
      List<Task> tasks = new List<Task>();
      using (IEnumerator<T> enumerator = elements.GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          // Declared inside the loop so each lambda captures its own element rather than one
          // shared variable.
          T element = enumerator.Current;
          tasks.Add(this.Run(() => { action(element); }));
        }
      }
      // An empty sequence returns at once; an exception thrown by any action surfaces here inside
      // an AggregateException.
      Task.WaitAll(tasks.ToArray());
      DisposeHelper.CallDispose(tasks);
    }

    private IEnumerable<IEnumerable<T>> Split<T>(IEnumerable<T> elements)
    {
      IList< IList<T>> sections = new List<IList<T>>();
      int currentCount = 0;
      foreach (var element in elements)
      {
        var sectionNumber = currentCount % s_ThreadLimit;
        if (sections.Count <= sectionNumber)
        {
          sections.Add(new List<T>());
        }
        sections[sectionNumber].Add(element);
        currentCount++;
      }
      return sections;
    }
  }
}
