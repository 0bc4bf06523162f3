/*
 * Builds a boolean property adapter for the CPU's certificate warning-level switch. Reads and
 * writes pass through EnableCertificateWarningLevel on an IWarningLevelRole. The adapter observes
 * the attribute of the same name. Its short description is a resource string filled with the
 * controller's Name attribute.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic.BLPropertyAdapter
{
    internal class EnableWarningLevelPropertyAdapter
    {
        private readonly IWarningLevelRole m_DynamicCertificateRole;
        private readonly ICoreObject m_CpuCommonModule;
        /// <summary>
        /// The only attribute the adapter observes, and it matches the role property the adapter
        /// reads and writes.
        /// </summary>
        private readonly IEnumerable<string> m_AttributeObserve = new List<string> { "EnableCertificateWarningLevel" };

        public EnableWarningLevelPropertyAdapter(IWarningLevelRole dynamicCertificateRole,
            IConfigObject cpuCommonModule)
        {
            this.m_DynamicCertificateRole = dynamicCertificateRole;
            // The adapter is bound to the underlying core object of the CPU rather than to the
            // config object itself.
            this.m_CpuCommonModule = cpuCommonModule.ConfigObject.CoreObject;
        }

        public Automation.Basics.DataBinding.IPropertyAdapter GetPropertyAdapter(string propertyName)
        {
            // Each call creates a new adapter that uses this instance's handlers.
            return new ThinPropertyAdapter(this, m_CpuCommonModule)
            {
                PropertyName = propertyName,
                PropertyType = typeof(bool),
                GetHandler = this.GetCertificateWarningLevelState,
                SetHandler = this.SetCertificateWarningLevelState,
                AttributesToObserve = m_AttributeObserve,
                DescriptionProvider = GetDescription
            };
        }

        private void GetDescription(Automation.Basics.DataBinding.IPropertyAdapter adapter,
            Automation.CommonServices.ICommand command,
            out Automation.Basics.MultiLanguageString simpleDescription,
            out Automation.Basics.MultiLanguageString detailedDescription,
            out Automation.Basics.MultiLanguageString tooltipText)
        {
            // The adapter's core object supplies the name passed to the resource string.
            string name = GetControllerName(((PropertyAdapterBase)adapter).CoreObject);
            simpleDescription = new Automation.Basics.MultiLanguageString(
                "EnableSystemDiagnosisEventForCertificateExpirationCheckUndo",
                typeof(DynamicCertificateResources), name);

            // The detailed description and the tooltip are fixed strings, not resource lookups.
            detailedDescription = "ReturnDetailedDescription";
            tooltipText = "ReturnTooltipText";
        }

        private string GetControllerName(ICoreObject module)
        {
            CoreAttributeAccess.GetAttribute(module, "Name", "Siemens.Automation.ObjectFrame.ICoreAttributes", out string name, string.Empty, true);
            return name;
        }

        private object GetCertificateWarningLevelState(PropertyAdapterBase propertyAdapter)
        {
            return this.m_DynamicCertificateRole.EnableCertificateWarningLevel;
        }

        private void SetCertificateWarningLevelState(PropertyAdapterBase propertyAdapter, object propertyValue)
        {
            // Convert.ToBoolean accepts bool, numeric or "True"/"False" strings, and a null object
            // converts to false.
            this.m_DynamicCertificateRole.EnableCertificateWarningLevel = System.Convert.ToBoolean(propertyValue);
        }

    }
}
