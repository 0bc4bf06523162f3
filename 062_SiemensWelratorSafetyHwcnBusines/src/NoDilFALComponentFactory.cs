using Siemens.Welrator.Safety.F_AL.BL.Implementations;
using Siemens.Welrator.Safety.F_AL.BL.Interfaces;

namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic
{
    /// <summary>
    /// Creates the F_AL business logic's factory for a device's online access.
    /// </summary>
    internal sealed class NoDilFALComponentFactory : INoDilFALComponentFactory
    {
        private static readonly NoDilFALComponentFactory s_Instance = new NoDilFALComponentFactory();

        private NoDilFALComponentFactory()
        {
        }

        /// <summary>The factory NoDilFactoryProvider hands out for INoDilFALComponentFactory.</summary>
        internal static object GetFALComponentFactory()
        {
            return s_Instance;
        }

        public IFactory GetFALFactory(IDeviceOnlineAccess onlineAccess, ITerminationRequest terminationRequest)
        {
            return new Factory(onlineAccess, terminationRequest);
        }
    }
}
