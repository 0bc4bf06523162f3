/*
 * Wraps another command handler factory and keeps handlers per command id, so repeated requests
 * for the same id return the same handler instance. Support checks pass straight through to the
 * wrapped factory without touching the cache.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.VatService.Commands;

namespace Siemens.Welrator.Lang.VAT.DAC.Commands
{
  internal class CachingCommandHandlerFactory : ICommandHandlerFactory
  {
    public ICommandHandlerFactory RealCommandHandlerFactory { get; }
    private readonly IDictionary<string, ICommandTarget> m_CachedCommandTargets = new Dictionary<string, ICommandTarget>();

    public CachingCommandHandlerFactory(ICommandHandlerFactory realCommandHandlerFactory)
    {
      this.RealCommandHandlerFactory = realCommandHandlerFactory ?? throw new ArgumentNullException(nameof(realCommandHandlerFactory));
    }

    bool ICommandHandlerFactory.IsCommandSupported(string commandId)
    {
      return this.RealCommandHandlerFactory.IsCommandSupported(commandId);
    }

    ICommandTarget ICommandHandlerFactory.CreateCommandHandler(string commandId)
    {
      // Null and empty ids both raise ArgumentNullException before any lookup.
      if (string.IsNullOrEmpty(commandId))
      {
        throw new ArgumentNullException(nameof(commandId));
      }

      ICommandTarget target;

      if (this.CacheHit(commandId, out target))
      {
        return target;
      }

      // On a miss the wrapped factory creates the handler; a null result is returned but not
      // stored, so a later request for the same id asks the wrapped factory again.
      target = this.RealCommandHandlerFactory.CreateCommandHandler(commandId);
      this.Cache(commandId, target);
      return target;
    }

    private bool CacheHit(string commandId, out ICommandTarget commandTarget)
    {
      return this.m_CachedCommandTargets.TryGetValue(commandId, out commandTarget);
    }

    private void Cache(string commandId, ICommandTarget commandTarget)
    {
      if (commandTarget != null)
      {
        // Add runs only after a failed lookup for the same id, so in a single call sequence the
        // key is not yet present.
        this.m_CachedCommandTargets.Add(commandId, commandTarget);
      }
    }
  }
}
