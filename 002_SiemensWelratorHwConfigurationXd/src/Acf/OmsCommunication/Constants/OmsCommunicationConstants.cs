using System;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.Constants
{
    /// <summary>
    /// Attribute names, command ids, feedback ids and help ids for communication settings.
    /// </summary>
    internal static class OmsCommunicationConstants
    {
        public const string OmsCertificateIdAttributeName = "OmsCertificateId";
        #region Commands
        internal const string AddNewCertificateCommand = "Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DialogController.AddNewOmsCertificate";
        #endregion

        #region Feedback
        internal const string DefaultFeedbackServiceId = "AcfOmsCommunicationManager";
        internal const string FeedbackMessageIdMasterSecretNotConfiguredForCommunicationCertificate = "CC_MASTER_SECRET_NOT_CONFIGURED_FOR_COMMUNICATION_CERTIFICATE";
        internal const string FeedbackMessageCommunicationCertificateNotAssignedToDevice = "CC_COMMUNICATION_CERTIFICATE_NOT_ASSIGNED_TO_DEVICE";
        /// <summary>
        /// Feedback message ids used with the default feedback service id.
        /// </summary>
        internal const string FeedbackMessageCommunicationCommunicationModeNotAssignedToDevice = "CC_COMMUNICATION_MODE_NOT_ASSIGNED_TO_DEVICE";
        #endregion

        #region Attribute names

        /// <summary>
        /// defines the Attribute which states if the the master secret is configured or not
        /// </summary>
        internal const string IsMasterSecretConfigured = "IsMasterSecretConfigured";
        /// <summary>
        /// Defines the name of the Oms communication mode attribute.
        /// </summary>
        internal const string OmsCommunicationModeAttributeName = "OmsCommunicationMode";

        /// <summary>
        /// Defines the name of the uses only Oms over TLS communications attribute.
        /// </summary>
        internal const string UsesOnlyOmsOverTLSCommunications = "UsesOnlyOMSoverTLSCommunications";
        
        #endregion

        #region Constants

        /// <summary>
        /// Attribute holding the certificate used for communication.
        /// </summary>
        internal const string PlcCommunicationCertificateAttribute = "PlcCommunicationCertificate";

        /// <summary>
        /// Same attribute name as used by the protection feature.
        /// </summary>
        internal const string ProtectPlcConfiguration = "ProtectPlcConfiguration";

        /// <summary>
        /// Defines the name of the Oms communication mode attribute.
        /// </summary>
        internal const string CommunicationModeAttributeName = "CommunicationMode";
        
        ///Help IDs of properties
        internal const int LegacyCommunicationCheckBoxHelpId = 4871;
        /// <summary>
        /// Help ids must match the help system entries.
        /// </summary>
        internal const int OmsCertificateIdTextBoxHelpId = 4872;
        internal const string InvokeAddNewCertificate = nameof(InvokeAddNewCertificate);

        internal const string TypeName = "Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.Browsables.OmsCommunicationBrowsable";
        /// <summary>
        /// Display text of the add-certificate entry.
        /// </summary>
        internal const string AddNewCertificate = "Add New Certificate";

        #endregion
    }
}
