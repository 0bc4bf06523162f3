/*
 * Project-level entry point for safety logging that forwards logger lookups, log search and
 * service requests to one lazily built BasicLogService. OnPostAttach registers the log factory and
 * log list provider that this inner service resolves, so it can only be built after attach.
 * Convert loggers are created straight from the factory and bypass the per-CPU logger cache.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.PersistentLogging;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using System;
using System.Collections.Generic;


namespace Siemens.Welrator.Safety.Core.Log
{
  [LifeHandlingClass(LifeHandlingClassAttribute.LifeHandlingClassPROJECT)]
  internal class FailsafeLogService : AbstractDlc,IFailsafeLogService, System.IServiceProvider
  {
    private ILogService m_BasicLogService;
    private ILogService BasicLogService
    {
      get
      {
        if (m_BasicLogService == null)
        {
          // Built on first use and then shared, so all callers see the same logger cache and
          // changelog provider.
          m_BasicLogService = new BasicLogService(Resolve<ILogFactory>(), Resolve<ILogListProvider>());
        }
        return m_BasicLogService;
      }
    }

    private FailsafeLogService()
    {
    }
    public ILogger Get(ICoreObject cpu)
    {
      IUnspecificCpu unspecificCpu;
      // An object that cannot be turned into a CPU gets a NullLogger instead of an exception.
      if (!FailsafeObjectFactory.TryCreate(cpu, out unspecificCpu))
      {
        return new NullLogger();
      }
      return Get(unspecificCpu);
    }
    public ILogger Get(IUnspecificCpu cpu)
    {
      if (cpu == null)
      {
        throw new ArgumentNullException(nameof (cpu));
      }
      return BasicLogService.Get(cpu);
    }
    public ILogger CreateConvertLogger(IFCpu fCpu, IDictionary<IFCpu, IFunctionalSignaturesBlockData<uint>> oldCalculatedSignaturesStorage, IDictionary<IFCpu, IFunctionalSignaturesBlockData<uint>> newCalculatedSignaturesStorage)
    {
      if (fCpu == null)
      {
        throw new ArgumentNullException(nameof (fCpu));
      }
      // The factory is resolved on each call, and no CPU validity check happens here.
      return Resolve<ILogFactory>().CreateConvertLogger(fCpu, oldCalculatedSignaturesStorage, newCalculatedSignaturesStorage);
    }
    public IReadableLog GetCurrentLog(string logNameStartsWith)
    {
      return this.BasicLogService.GetCurrentLog(logNameStartsWith);
    }
    public T GetService<T>()
    {
      return this.BasicLogService.GetService<T>();
    }
    public object GetService(Type serviceType)
    {
      return this.BasicLogService.GetService(serviceType);
    }
    protected override void OnPostAttach()
    {
      base.Register<ILogFactory, LogFactory>();
      base.Register<ILogListProvider>(Dlcs.PersistensLogginLogListProvider);
    }
  }
}
