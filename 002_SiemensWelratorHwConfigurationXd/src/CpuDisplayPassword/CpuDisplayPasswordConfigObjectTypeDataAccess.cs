/*
 * Reads the display password encryption algorithm version from the type attributes of a submodule
 * type, not from a configured object instance. The constructor takes the type info, and each
 * property read queries the attribute again rather than caching it.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Facade;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword
{
    /// <summary>
    /// dataaccess for DisplayPassword read attribute only.
    /// </summary>
    internal class CpuDisplayPasswordConfigObjectTypeDataAccess : ICpuDisplayPasswordConfigObjectTypeDataAccess
    {
        /// <summary>
        /// Type info of the display submodule, the only source this accessor reads from.
        /// </summary>
        private readonly IConfigObjectTypeInfo m_DisplaySubModuleTypeInfo;

        internal CpuDisplayPasswordConfigObjectTypeDataAccess(IConfigObjectTypeInfo displaySubModuleTypeInfo)
        {
            this.m_DisplaySubModuleTypeInfo = displaySubModuleTypeInfo;
        }

        int ICpuDisplayPasswordConfigObjectTypeDataAccess.DisplayPasswordEncryptionAlgorithmVersion
        {
            get
            {
                int displayPasswordEncryptionAlgorithmVersion;
                // The success result of the lookup is ignored, so the property returns whatever
                // the out parameter holds after the call, even when the attribute is absent.
                this.m_DisplaySubModuleTypeInfo.GetTypeAttributeAsInt32(
                    "DisplayPasswordEncryptionAlgorithmVersion",
                    out displayPasswordEncryptionAlgorithmVersion);
                return displayPasswordEncryptionAlgorithmVersion;
            }
        }
    }
}
