using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Roles
{
    /// <summary>
    /// Implementation of the ISecurityWizardRole interface
    /// </summary>
    internal class SecurityWizardRole : ISecurityWizardRole
    {
        const string m_IsSecurityWizardSupported = "IsSecurityWizardSupported";
        /// <summary>
        /// Gets a value indicating whether this instance is Master Secret Supported.
        /// </summary>
        /// <param name="plc">The CPU core object</param>
        /// <returns><c>true</c> if it  is supported; otherwise, <c>false</c>.</returns>
        bool ISecurityWizardRole.GetIsMasterSecretSupported(ICoreObject plc)
        {
            // A null type info gives false instead of an exception.
            IConfigObjectTypeInfo cpuCoT = GeneralUtilities.GetCompatibleConfigObjectTypeInfo(plc.GetConfigObject());
            bool isInformationAttributeValueInStorage;
            // True only when the type defines the attribute and its value is true. A missing
            // attribute and an explicit false both give false.
            return cpuCoT != null &&
                    TryGetNewAttributeValue(cpuCoT, "IsMasterSecretSupported", out isInformationAttributeValueInStorage) &&
                    isInformationAttributeValueInStorage;
        }
        /// <inheritdoc/>
        bool ISecurityWizardRole.GetIsSecurityWizardSupported(ICoreObject headModule)
        {
            IConfigObjectTypeInfo plcCoT = GeneralUtilities.GetCompatibleConfigObjectTypeInfo(headModule.GetConfigObject());
            bool isInformationAttributeValueInStorage;
            // Same rule as above, applied to the security wizard attribute.
            return plcCoT != null &&
                    TryGetNewAttributeValue(plcCoT, m_IsSecurityWizardSupported, out isInformationAttributeValueInStorage) &&
                    isInformationAttributeValueInStorage;
        }
        /// <summary>
        /// Returns the controller Tree element
        /// </summary>
        /// <param name="deviceItem">Selected device item </param>
        /// <returns>The Controller tree element</returns>
        ICoreObject ISecurityWizardRole.GetController(ICoreObject deviceItem)
        {
            return NavigationUtilities.GetCpu(deviceItem);
        }
        /// <summary>
        /// Checks if the selected device item is controller / CPU
        /// </summary>
        /// <param name="deviceItem">selected device item</param>
        /// <returns>true if the device item is controller or CPU; else false</returns>
        bool ISecurityWizardRole.IsCpu(ICoreObject deviceItem)
        {
            return DeviceItemType.IsCpu(deviceItem);
        }

        #region Private methods
        /// <summary>
        /// Gets the Attribute for the cpu coreobject type.
        /// </summary>
        /// <param name="cpuCoT">The cpu cot.</param>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="isMasterSecretSupported">Whether the attribute value is true or false.</param>
        /// <returns>
        /// True if the attribute is found; false otherwise
        /// </returns>
        private bool TryGetNewAttributeValue(IConfigObjectTypeInfo cpuCoT, string attributeName, out bool isMasterSecretSupported)
        {
            // The return value says whether the attribute was found. The out value carries the
            // attribute's value and counts only when found.
            return cpuCoT.GetTypeAttributeAsBool(attributeName, out isMasterSecretSupported);
        }
        #endregion
    }
}
