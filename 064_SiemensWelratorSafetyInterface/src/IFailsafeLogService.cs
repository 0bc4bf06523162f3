using Siemens.Automation.CommonServices.PersistentLogging;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface
{
   /// <summary>
   /// Hands out loggers for each CPU and also serves as a general service provider.
   /// </summary>
   public interface IFailsafeLogService : IServiceProvider
   {
      /// <summary>
      /// Two overloads return the logger for one CPU, whether it is given as a core object or as an
      /// unspecific CPU.
      /// </summary>
      ILogger Get(ICoreObject cpu);
      ILogger Get(IUnspecificCpu cpu);
      /// <summary>
      /// The match is by name prefix, so with more than one log the implementation decides which
      /// log is "current".
      /// </summary>
      IReadableLog GetCurrentLog(String logNameStartsWith);
      /// <summary>
      /// Typed variant of IServiceProvider.GetService.
      /// </summary>
      T GetService<T>();
      /// <summary>
      /// The logger of an F-CPU's conversion log: its handler writes the block signatures calculated before and after
      /// the upgrade (the convert's signature mapping log).
      /// </summary>
      ILogger CreateConvertLogger(IFCpu fCpu, IDictionary<IFCpu, IFunctionalSignaturesBlockData<uint>> oldCalculatedSignaturesStorage, IDictionary<IFCpu, IFunctionalSignaturesBlockData<uint>> newCalculatedSignaturesStorage);
   }
}
