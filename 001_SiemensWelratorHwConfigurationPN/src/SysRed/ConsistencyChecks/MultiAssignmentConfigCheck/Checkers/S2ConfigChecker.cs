/*
 * Checks an S2 multi-assignment configuration in three ordered stages, and the first stage that
 * fails ends the check with its own message id. First, a virtual device that does not support
 * system redundancy is rejected. Next, only when the constructor flag asks for it, the head
 * modules linked to a master system under the target's interface must agree on every listed
 * attribute. Last, when there is more than one target PLC, partner and target must be equal. One
 * result DTO is created and filled in by whichever stage fails, and a configuration that passes
 * every stage gets it back unchanged.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.MultiAssignment;
using System;
using System.Linq;


namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.ConsistencyChecks.MultiAssignmentConfigCheck.Checkers
{
    /// <summary>
    /// Represents the multi assignment checker for S2 configuration.
    /// </summary>
    internal class S2ConfigChecker : IMultiAssignmentChecker
    {
        /// <summary>
        /// Fixed at construction, this flag decides on every IsValid call whether the head-module
        /// attribute comparison runs.
        /// </summary>
        private readonly bool m_IsHSystemSyncCheckRequired;
        private const string s_InvalidS2 = "CC_ERROR_SYSRED_INVALID_S2";
        private const string s_ErrorMsgS2ConfigurationWithHSystemNotSupportedByVirtualDevice = "CC_ERROR_S2_CONFIGURATION_WITH_HSYSTEM_NOT_SUPPORTED_BY_VIRTUAL_DEVICE";
        private const string s_ErrorMsgHSystemAttributesNotSynched = "CC_ERROR_HSYSTEM_CONSISTENCY_CHECK_ATTRIBUTES_NOT_SYNCHED";

        /// <summary>
        /// Initializes a new instance of the <see cref="S2ConfigChecker"/> class.
        /// </summary>
        public S2ConfigChecker(bool isHSystemSyncCheckRequired)
        {
            m_IsHSystemSyncCheckRequired = isHSystemSyncCheckRequired;
        }

        /// <summary>
        /// Checks if multi assignment for S2 configuration is valid or not.
        /// </summary>
        /// <param name="config">Configuration data to check</param>
        /// <returns>Returns the multi assignment check result</returns>
        public IMultiAssignmentCheckResultDto IsValid(IMultiAssignmentConfigurationDto config)
        {
            RedundantConfigurationResultDto resultDto = new RedundantConfigurationResultDto();
           
            IRedundantConfigurationDtoExtended extendedConfigDto = config as IRedundantConfigurationDtoExtended;
            // A config that is not the extended type makes extendedConfigDto null and skips this
            // stage.
            if(extendedConfigDto != null && extendedConfigDto.IsVirtualDevice && !extendedConfigDto.IsSysRedSupportedByVirtualDevice)
            {
                resultDto.MessageId = s_ErrorMsgS2ConfigurationWithHSystemNotSupportedByVirtualDevice;
                resultDto.IsValid = false;
                return resultDto;
            }

            // CheckHSystemSynchronization writes the invalid flag and message id into resultDto
            // itself, so on failure this only has to return.
            if (m_IsHSystemSyncCheckRequired && !CheckHSystemSynchronization(config as IRedundantConfigurationDtoExtended, resultDto))
            {
                return resultDto;
            }

            // With zero or one target PLC, S2 is not possible and the check passes. Example:
            // TargetPlcCount 2 with PartnerAndTargetAreEqual false fails with the S2 message.
            if (IsS2Possible(config) && !IsS2ConfigurationValid(config))
            {
                resultDto.MessageId = s_InvalidS2;
                resultDto.IsValid = false;
            }
            return resultDto;
        }

        private bool IsS2Possible(IMultiAssignmentConfigurationDto config)
        {
            return config.TargetPlcCount > 1;
        }

        private bool IsS2ConfigurationValid(IMultiAssignmentConfigurationDto config)
        {
            return config.PartnerAndTargetAreEqual;
        }

        private bool CheckHSystemSynchronization(IRedundantConfigurationDtoExtended extendedConfigDto, RedundantConfigurationResultDto resultDto)
        {
            // Takes the IO devices of the target's interface submodule and keeps only those whose
            // config object is linked to a master system; only these are compared.
            var headModules = NavigationUtilities.GetIODevices(
                    NavigationUtilities.GetInterfaceSubmodule(extendedConfigDto.ConsistencyTarget.GetConfigObject()))
                .Where(p => p.ConfigObject.GetLinkedObject(DeviceItemBaseData.HeadModuleToMastersystem) != null)
                .ToList();

            // With no linked head modules there is nothing to compare, and with exactly one the
            // inner loop never runs, so both cases pass.
            if (headModules.Count == 0)
            {
                return true;
            }

            // The same access code object is passed to every attribute read.
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            // For each attribute, the first head module's value is the reference that every later
            // module must match. A null from a later module is skipped rather than counted as a
            // mismatch. Values that implement IDisposable are disposed in the finally blocks,
            // which also run on the early return.
            foreach (string attribute in PnObjectUtilities.IODeviceSlcAttributes)
            {
                var firstValue = headModules.First().AttributeAccess.GetGenericAttribute(attribute, attributeAccessCode, null);
                IDisposable firstDisposable = firstValue as IDisposable;
                try
                {
                    foreach (var headModule in headModules.Skip(1))
                    {
                        object value = headModule.AttributeAccess.GetGenericAttribute(attribute, attributeAccessCode, null);
                        if (value != null)
                        {
                            IDisposable valueDisposable = value as IDisposable;
                            try
                            {
                                // The later value's Equals is called with the reference, so a null
                                // reference against a non-null later value counts as a mismatch.
                                if (value.Equals(firstValue))
                                {
                                    continue;
                                }
                                resultDto.IsValid = false;
                                resultDto.MessageId = s_ErrorMsgHSystemAttributesNotSynched;
                                return false;
                            }
                            finally
                            {
                                if (valueDisposable != null)
                                {
                                    valueDisposable.Dispose();
                                }
                            }
                        }
                    }
                }
                finally
                {
                    if (firstDisposable != null)
                    {
                        firstDisposable.Dispose();
                    }
                }
            }
            return true;
        }
    }
}
