/*
 * Checks that an IO system whose controller interface has address tailoring enabled contains no
 * IE/PB link devices. CheckConsistency stores the feedback service ID and collects the IO system's
 * head modules. CheckMultideviceConsistency reads the controller's PnIoAddressTailoringEnabled
 * attribute and, only when it is true, looks up each device's subtype. Each match is reported
 * through ReportConsistencyError, which marks the IO system invalid and logs a message under the
 * stored service ID.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.AddressTailoring.Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.AddressTailoring.UI
{
    /// <summary>
    /// To check the consistency if the MultiDeployableIoSystem block is used.
    /// </summary>
    public class MultiDeployableIoSystem : IAddressTailoringConsistency
    {
        private IConfigBase m_IOSystem;
        private IConfigBase m_IOControllerInterface;
        /// <summary>
        /// Set by CheckConsistency and read when logging, so reports use the service ID of the
        /// current check; reporting before CheckConsistency runs would log without it.
        /// </summary>
        private string m_FeedbackServiceID;

        public MultiDeployableIoSystem(IConfigObject ioSystem, IConfigObject ioControllerInerface)
        {
            // Both objects are stored as IConfigBase and cast back to IConfigObject where their
            // link or attribute access is needed.
            m_IOSystem = (IConfigBase)ioSystem;
            m_IOControllerInterface = (IConfigBase)ioControllerInerface;
        }

        /// <summary>
        /// To check the consistency if the MultiDeployableIoSystem block is used.
        /// </summary>
        public void CheckConsistency(Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ICheckConsistencyMethodData consistencyFeedbackMethodData, string feedbackServiceId)
        {
            m_FeedbackServiceID = feedbackServiceId;

            // The IO system's head modules are the IO devices that get checked.
            IConfigObjectCollection ioDevicesOfIOSystem = ((IConfigObject)m_IOSystem).LinkAccess.GetObjectCollection((int)MastersystemData.HeadModules);
            CheckMultideviceConsistency(ioDevicesOfIOSystem, consistencyFeedbackMethodData);
        }

        /// <summary>
        /// Checks if the MultideviceIODevice insertion is allowed. 
        /// </summary>
        /// <param name="ioDevicesOfIOSystem">the collection of IODevices of the IO system</param>
        /// <param name="checkData">The data for the consistency check.</param>
        private void CheckMultideviceConsistency(IConfigObjectCollection ioDevicesOfIOSystem, Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ICheckConsistencyMethodData checkData)
        {
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            // A missing attribute reads as false, and then no device is checked and no error is
            // reported.
            var pnIOAddressTailoringEnabled = ((IConfigObject)m_IOControllerInterface).AttributeAccess.GetAnyAttribute<bool>("PnIoAddressTailoringEnabled", attributeAccessCode, false);

            if (pnIOAddressTailoringEnabled)
            {
                foreach (IConfigBase ioDevice in ioDevicesOfIOSystem)
                {
                    // Devices without a subtype are skipped rather than reported.
                    string type = Utility.GetSubtypeOfIODeviceObject(ioDevice.CoreObject);
                    if (type != null && Basics.Utilities.Subtype.Get(type).IePbLink)
                    {
                        // The error is logged against the IO system, not the device, once for each
                        // IE/PB link device, so two such devices give two identical entries.
                        this.ReportConsistencyError(m_IOSystem, checkData, "CC_ADDRESSTAILOR_IOSYSTEM_MAY_NOT_CONTAIN_MULTIDEVICE");
                    }
                }
            }
        }

        /// <summary>
        /// Reports the consistency error
        /// </summary>
        private void ReportConsistencyError(IConfigBase consistencyObject, Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ICheckConsistencyMethodData checkData, string errorMessage, object[] parameters = null)
        {
            // Marks the object invalid before logging the message key; parameters default to null,
            // giving a message without cell parameters.
            checkData.SetReturnCode(consistencyObject, Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ActionReturnCode.Invalid);
            checkData.Log(consistencyObject, m_FeedbackServiceID, errorMessage, new Automation.CommonServices.MessageCellParameters(parameters: parameters), null);
        }
    }
}
