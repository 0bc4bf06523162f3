/*
 * Initializes a proxy from a remote target given as a core object.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Import.Interfaces
{
    internal interface IHwcnIpiProxyIntializer
    {
        void InitializeFrom(ICoreObject remoteTarget);
    }
}
