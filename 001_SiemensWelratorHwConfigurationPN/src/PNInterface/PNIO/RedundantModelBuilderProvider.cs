/*
 * Adds a computed "AdapterFrameworkModelBuilder" attribute to the helper's interface submodule.
 * This happens only when the submodule cannot yet read that attribute and its parent head module
 * supports redundant IM. The attribute's value comes from the GetRedundantModelBuilder callback.
 * The callback yields the PNR1 model builder service ID when the submodule's redundancy level is
 * SR, otherwise an empty string.
 */
using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{

    /// <summary>
    /// This class provides the connection to pnR1
    /// </summary>
    public class RedundantModelBuilderProvider
    {
        private const string ModelBuilderPNR1_ServiceID = "Siemens.Welrator.HwConfiguration.BusinessLogic.AdapterFramework.ModelBuilder.ModelBuilderPNR1";

        IConfigBase m_DeviceInterfaceSubmodule;
        private ISystemRedundancyR1Helper m_SystemRedundancyR1Helper;

        public RedundantModelBuilderProvider(ISystemRedundancyR1Helper systemRedundancyR1Helper)
        {
            m_SystemRedundancyR1Helper = systemRedundancyR1Helper ?? throw new ArgumentNullException("systemRedundancyR1Helper");
            // A helper without an interface submodule is rejected here with an ArgumentException.
            // The submodule is captured once, so later changes on the helper are not seen.
            m_DeviceInterfaceSubmodule = systemRedundancyR1Helper.InterfaceSubModule ?? throw new ArgumentException("InterfaceSubModule");
        }

        /// <summary>
        /// If necessary, this method adds a another "servicename" to the ModelBuilder-Attribute
        /// </summary>
        public void AddAttributeIfNecessary()
        {
            // Both conditions must hold; an already readable attribute is never overridden.
            if (IsR1ModelBuilderNeeded())
            {
                this.m_DeviceInterfaceSubmodule.AttributeAccess.AddAnyAttribute<string>("AdapterFrameworkModelBuilder", this.GetRedundantModelBuilder, null);
            }
        }


        private bool IsR1ModelBuilderNeeded()
        {
            return this.m_SystemRedundancyR1Helper.IsAdapterFrameworkModelBuilderNotExists() && this.m_SystemRedundancyR1Helper.IsPnIoRedundantIMSupported();
        }

        private string GetRedundantModelBuilder(
            IInternalAttributeAccess configAttributes,
            IAttributeProperties properties,
            AttributeAccessCode accessCode,
            string defaultValue)
        {
            // The access code is set to Okay for both outcomes, so an empty string is reported as
            // a valid value rather than as a failed read.
            accessCode.Set(AttributeAccessCode.AccessCode.Okay);
            if (this.m_SystemRedundancyR1Helper.IsR1Config())
                return ModelBuilderPNR1_ServiceID;
            else
                return string.Empty;
        }
    }


}
