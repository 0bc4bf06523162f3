/*
 * Import helpers that take a remote target and its proxy: one returns the hardware-module handlers
 * for that pair, and the other sets the proxy's attributes from the remote target.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Export;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Import.Interfaces
{
    internal interface IHwcnIpiProxyImportSupporter
    {
        System.Collections.Generic.IEnumerable<IHardwareModule> GetHardwareModuleHandlers(IConfigObject remoteTarget, IConfigObject targetProxy);

        void SetTargetAttributesFromRemoteTarget(IConfigObject remoteTarget, IConfigObject targetProxy);
    }
}
