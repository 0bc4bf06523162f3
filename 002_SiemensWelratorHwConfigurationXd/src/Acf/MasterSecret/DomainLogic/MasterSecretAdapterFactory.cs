/*
 * Chooses a data-binding property adapter by property name for a CPU common module. Each known
 * name gets its own adapter class wrapping the given property role, and that adapter produces the
 * binding for the module. The protect-all name yields an adapter only when the utility reports the
 * feature available for the module's config object.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.Utility;
using ObjectFrame = Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DomainLogic
{
    internal class MasterSecretAdapterFactory : IMasterSecretAdapterFactory
    {
        private readonly ObjectFrame.ICoreObject m_CpuCommonModule;

        internal MasterSecretAdapterFactory(ObjectFrame.ICoreObject cpuCommonModule)
        {
            m_CpuCommonModule = cpuCommonModule;
        }

        IPropertyAdapter IMasterSecretAdapterFactory.CreatePropertyAdapter(string propertyName, IMasterSecretPropertyRole masterSecretPropertyRole)
        {
            // Names are matched as exact, case-sensitive strings.
            switch (propertyName)
            {
                case "ProtectPlcConfiguration":
                    return ((IMasterSecretBlPropertyAdapter)new MasterSecretAllowEncryptBlPropertyAdapter(masterSecretPropertyRole)).GetPropertyAdapter(propertyName, m_CpuCommonModule);
                case "IsMasterSecretConfigured":
                    return ((IMasterSecretBlPropertyAdapter)new MasterSecretConfiguredBlPropertyAdapter(masterSecretPropertyRole)).GetPropertyAdapter(propertyName, m_CpuCommonModule);
                case "ProtectAllPLCConfigurationData":
                    var masterSecretUtility = new MasterSecretUtility();
                    if (masterSecretUtility.IsProtectAllPlcConfigurationDataAvailable(m_CpuCommonModule.GetConfigObject()))
                    {
                        return ((IMasterSecretBlPropertyAdapter)new MasterSecretProtectAllEncryptAdapter(masterSecretPropertyRole)).GetPropertyAdapter(propertyName, m_CpuCommonModule);
                    }

                    // Falls out of the switch to return null when protect-all data is not
                    // available, the same result as an unknown name.
                    break;
                default:
                    return null;
            }

            return null;
        }
    }
}
