using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.FHwcn.Utilities;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices.SpecialCases;

namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices
{
    /// <summary>
    /// Creates the failsafe no-DIL devices (a head module, a module behind it) and the special-case solutions of
    /// a module.
    /// </summary>
    internal sealed class NoDilDeviceCreationFactory : INoDilDeviceCreationFactory
    {
        private static readonly NoDilDeviceCreationFactory s_Instance = new NoDilDeviceCreationFactory();

        private NoDilDeviceCreationFactory()
        {
        }

        /// <summary>The factory NoDilFactoryProvider hands out for INoDilDeviceCreationFactory.</summary>
        internal static INoDilDeviceCreationFactory GetNoDilDeviceFactory()
        {
            return s_Instance;
        }

        public IFailsafeNoDilHeadModule CreateNoDilHeadDevice(IConfigBase head, IConfigBase caller, int synchronizeJobId)
        {
            return new FailsafeNoDilHeadModule(head, caller, synchronizeJobId);
        }

        public IFailsafeNoDilModule CreateNoDilModule(IConfigBase module, IFailsafeNoDilHeadModule headModule)
        {
            return new FailsafeNoDilModule(module, headModule);
        }

        /// <summary>The solution of the special case T for the module; null for a case there is none for.</summary>
        public T CreateSpecialCaseSolution<T>(IConfigObject module, IFBaseUtilities baseUtility) where T : class
        {
            if (typeof(T) == typeof(IScOpenControllerSlotNumber))
                return new ScOpenControllerSlotNumber(module, baseUtility) as T;
            return null;
        }
    }
}
