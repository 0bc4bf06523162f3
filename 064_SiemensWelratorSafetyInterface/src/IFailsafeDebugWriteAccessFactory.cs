/*
 * Creates a failsafe debug write-access proxy for one offline CPU object.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Interface
{
   public interface IFailsafeDebugWriteAccessFactory
   {
      IFailsafeDebugWriteAccessProxy CreateWriteAccess(ICoreObject offlineCpu);
   }
}
