using Siemens.Automation.CommonServices.PersistentLogging;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using System;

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
   }
}
