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
