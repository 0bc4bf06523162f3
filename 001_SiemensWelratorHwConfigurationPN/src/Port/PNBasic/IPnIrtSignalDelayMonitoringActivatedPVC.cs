using System.Xml;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Adapters;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Port.PNBasic
{
    internal interface IPnIrtSignalDelayMonitoringActivatedPVC
    {
        /// <summary>
        /// Check PnIrtSignalDelayMonitoringActivated attribute availability
        /// </summary>
        bool IsPnIrtSignalDelayMonitoringActivatedAvailable(IConfigBase configBase);

        /// <summary>
        /// Processes the changed PnLinkStateDiagnosis.
        /// </summary>
        void OnPnLinkStateDiagnosisChanged(PropertyAdapterBase propertyAdapter, IConfigBase selectedPartnerPort, bool newValue);

        /// <summary>
        /// Processes the changed PnIrtSignalDelay monitoring activated.
        /// </summary>
        void OnPnIrtSignalDelayMonitoringActivatedChanged(PropertyAdapterBase propertyAdapter);

        /// <summary>
        /// Updates the state of pn irt signal delay monitoring activated checkbox.
        /// </summary>
        void UpdatePnIrtSignalDelayMonitoringActivatedCheckBoxState(PropertyAdapterBase propertyAdapter);

        /// <summary>
        /// Removes checkbox for active signal delay diagnosis for pn irt signal delay
        /// </summary>
        void RemovePnIrtSignalDelayMonitoringActivatedCheckBox(XmlNode node);

        /// <summary>
        /// Creates the property adapter for the signal delay monitoring checkbox under the given
        /// property name.
        /// </summary>
        EnableSharedThinPropertyAdapter CreatePnIrtSignalDelayMonitoringActivatedPropertyAdapter(IConfigBase configBase, string propertyName);
    }
}
