/*
 * Hands out one cached logger per CPU and finds the newest matching readable log. Get checks the
 * CPU, and GetOrCreate then returns the cached logger while it is still valid, or asks the factory
 * for a new one and caches it. GetCurrentLog scans the provider's log list. GetService exposes one
 * lazily built changelog provider that stays the same for the life of this instance.
 */
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.PersistentLogging;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Siemens.Welrator.Safety.Core.Log
{
  internal class BasicLogService : ILogService, System.IServiceProvider
  {
    #region Private Fields
    /// <summary>
    /// Cache keyed by CPU using the dictionary's default equality. An entry is replaced rather than
    /// kept once its logger stops being valid.
    /// </summary>
    private IDictionary<IUnspecificCpu, ILogger> UsedLoggers { get; }
    private ILogFactory LogFactory { get; }
    private ILogListProvider LogListProvider { get; }
    /// <summary>
    /// Created on first access and then reused, so outdated block data stored through it stays
    /// visible to later GetService callers.
    /// </summary>
    private IChangelogServiceProvider ChangelogService => m_ChangelogServiceProvider ?? (m_ChangelogServiceProvider = new ChangelogServiceProvider());

    private IChangelogServiceProvider m_ChangelogServiceProvider;
    #endregion
    #region Constructors
    public BasicLogService(ILogFactory factory, ILogListProvider provider)
    {
      UsedLoggers = new Dictionary<IUnspecificCpu, ILogger>();
      LogFactory = factory;
      LogListProvider = provider;
    }
    #endregion
    #region Implementation
    ILogger ILogService.Get(IUnspecificCpu cpu)
    {
      if (cpu == null)
      {
        throw new ArgumentNullException(nameof(cpu));
      }
      if (!cpu.IsValid)
      {
        throw new InvalidOperationException("cpu must not be invalid.");
      }
      return GetOrCreate(cpu);
    }
    IReadableLog ILogService.GetCurrentLog(string logNameStartsWith)
    {
      List<IReadableLog> source = new List<IReadableLog>();
      foreach (IReadableLog current in LogListProvider.Items)
      {
        // Matches names that contain the text anywhere, not only at the start. A null argument
        // makes Contains throw once an available named log is reached.
        if (current.IsAvailable && !current.Name.IsNullOrEmpty<char>() && current.Name.Contains(logNameStartsWith))
        {
          source.Add(current);
        }
      }
      if (source.Count > 0)
      {
        // OrderByDescending is stable, so among logs with equal CreationTime the one listed first
        // by the provider wins.
        return source.OrderByDescending((IReadableLog item) => item.CreationTime).FirstOrDefault<IReadableLog>();
      }
      return null;
    }
    T ILogService.GetService<T>()
    {
      return (T) ((System.IServiceProvider)this).GetService(typeof (T));
    }
    object System.IServiceProvider.GetService(Type serviceType)
    {
      if (serviceType == typeof(IChangelogServiceProvider))
      {
        return ChangelogService;
      }
      throw new NotSupportedException("serviceType");
    }
    #endregion
    #region Private Methods
    private ILogger GetOrCreate(IUnspecificCpu cpu)
    {
      ILogger logger;
      if (UsedLoggers.TryGetValue(cpu, out logger))
      {
        if (logger.IsValid())
        {
          return logger;
        }
        // The invalid logger is removed first because Add would throw for the existing key.
        UsedLoggers.Remove(cpu);
      }
      logger = LogFactory.Create(cpu);
      UsedLoggers.Add(cpu, logger);
      return logger;
    }
    #endregion
  }
}
