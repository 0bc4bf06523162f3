/*
 * Exposes a read-only bool, under the property name it is given, that tells whether legacy access
 * via access levels is supported for a CPU common module. GetPropertyAdapter stores the module so
 * the getter can build a MarsPlcDataAccess for it.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.AccessControl;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC.DataAccess;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity
{
    /// <summary>
    /// Business logic adapter for MARS PLCs.
    /// </summary>
    internal class MarsPlcBlAdapter : IAccessControlConfigBLAdapter
    {
        private IConfigObject m_CpuCommon;

        IPropertyAdapter IAccessControlConfigBLAdapter.GetPropertyAdapter
        (
            string propertyName, 
            IConfigObject cpuCommonModule
        )
        {
            // The getter is attached only below, after this assignment, so it always finds the
            // module set.
            m_CpuCommon = cpuCommonModule;

            return new ThinPropertyAdapter (this, cpuCommonModule.ConfigObject.CoreObject)
            {
                PropertyName = propertyName,
                PropertyType = typeof (bool),
                GetHandler = GetIsLegacyAccessViaAccessLevelSupported
            };
        }

        private object GetIsLegacyAccessViaAccessLevelSupported(PropertyAdapterBase adapter)
        {
            // A new data access object is built on every read, so the parent CPU and the feature
            // support are looked up again each time.
            IMarsPlcDataAccess marsPlcDataAccess = new MarsPlcDataAccess(m_CpuCommon);
            return marsPlcDataAccess.IsLegacyAccessViaAccessLevelSupported;
        }
    }
}
