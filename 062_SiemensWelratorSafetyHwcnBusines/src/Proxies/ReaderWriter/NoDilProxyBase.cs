using System;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices;

namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies.ReaderWriter
{
    /// <summary>
    /// Base of the proxies of a head module without DIL switch (F_AL, online service): holds the head module
    /// and the dispose pattern its proxies override.
    /// </summary>
    internal class NoDilProxyBase : INoDilProxyBase, IDisposable
    {
        protected NoDilProxyBase(IFailsafeNoDilHeadModuleInternal headModule)
        {
            HeadModule = headModule;
        }

        protected IFailsafeNoDilHeadModuleInternal HeadModule { get; }

        /// <summary>
        /// The NoDil factory provider of the head module's working context (loaded as the devices and controllers
        /// load it), from which the F_AL and online service proxies take their factories.
        /// </summary>
        protected Dlc.INoDilFactoryProvider FactoryProvider =>
            HeadModule.DeviceConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load(FailsafeNoDilConstants.NoDilFactoryProvider) as Dlc.INoDilFactoryProvider;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
