/*
 * Supplies certificate-grid help for a CP device item by querying the device through named method
 * calls instead of fixed resources. The constructor runs every query up front. There are five
 * column tooltip calls, then the trusted-client and server-certificate label calls. Each call is
 * built with CreateMethodData, run through BaseActions.CallMethod and read back from ReturnValue.
 * The interface members afterwards only read these cached results, so the texts match the device
 * at construction time. Both description properties give empty strings and the image is always the
 * information icon.
 */
using System.Collections.Generic;

using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate
{
    /// <summary>
    /// Represents the CPCertificateHelpInfo
    /// </summary>
    internal class CpCertificateHelpInfo : ICertificateHelpInfo
    {
        #region Private Fields
        /// <summary>
        /// Used only by the constructor's queries; every method-data object comes from its facade
        /// and is executed through its BaseActions.
        /// </summary>
        private IConfigObject m_ConfigObject;
        /// <summary>
        /// Maps column number to tooltip text; filled once with one entry per help id, where a null
        /// value means the call for that column returned nothing.
        /// </summary>
        private IDictionary<int, string> m_certificateHelpInfo;
        private string m_trustedClientDescription;
        private string m_serverCertificateDescription;
        private System.Drawing.Image m_Image;
        private int[] m_helpIds;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="CpCertificateHelpInfo"/> class.
        /// </summary>
        /// <param name="configObject">The config object.</param>
        internal CpCertificateHelpInfo(IConfigObject configObject)
        {
            m_ConfigObject = configObject;
            m_certificateHelpInfo = new Dictionary<int, string>();
            // Column numbers queried and also the keys the HelpId getter reads. They must stay
            // distinct, since Dictionary.Add throws on a repeated key. They must also include 1 to
            // 5, or the HelpId getter throws KeyNotFoundException.
            m_helpIds = new int[] { 1, 2, 3, 4, 5 };
            m_Image = new ImageResource("Siemens.Automation.Basics.dll", "Siemens.Automation.Basics.Icons", "ICO_PE_InfoInformation").Bitmap();

            // These calls must follow the field setup above, since they use m_ConfigObject,
            // m_helpIds and the dictionary; each writes only its own field.
            GetCertificateColumnToolTipInfo();
            GetCPTrustedClientLabel();
            GetCPServerCertificateLabel();
        }
        #endregion

        #region ICertificateHelpInfo Members
        /// <summary>
        /// A new struct on every read. If a column's call returned null, its help text is null.
        /// </summary>
        HelpId ICertificateHelpInfo.HelpId => new HelpId
        {
            Id = m_certificateHelpInfo[1],
            Applicant = m_certificateHelpInfo[2],
            Issuer = m_certificateHelpInfo[3],
            ValidTo = m_certificateHelpInfo[4],
            Service = m_certificateHelpInfo[5]
        };

        string ICertificateHelpInfo.TrustedClientDescription => string.Empty;

        string ICertificateHelpInfo.ServerCertificateDescription => string.Empty;

        #region Private Methods
        /// <summary>
        /// Gets the certificate column tool tip information.
        /// </summary>
        private void GetCertificateColumnToolTipInfo()
        {
            for (int i = 0; i < m_helpIds.Length; i++)
            {
                int column = m_helpIds[i];

                IMethodData methodData = m_ConfigObject.ConfigObject.HwcnBasicsFacade.CreateMethodData();
                methodData.Name = "NcmSecCertificateColumnTooltip";
                methodData.Arguments.Add("column", column);

                // Execute the Method
                m_ConfigObject.BaseActions.CallMethod(methodData);
                // A null return is still stored so the key exists; for column 3 with no result the
                // dictionary gets 3 → null and Issuer comes out null instead of throwing.
                if (methodData.ReturnValue != null)
                {
                    m_certificateHelpInfo.Add(column, methodData.ReturnValue.ToString());
                }
                else
                {
                    m_certificateHelpInfo.Add(column, null);
                }
            }
        }

        System.Drawing.Image ICertificateHelpInfo.Image => m_Image;

        string ICertificateHelpInfo.TrustedClientGlobalSecurityLabel => m_trustedClientDescription;

        string ICertificateHelpInfo.ServerCertificateGlobalSecurityLabel => m_serverCertificateDescription;

        /// <summary>
        /// Gets the CP Trusted Client Label.
        /// </summary>
        private void GetCPTrustedClientLabel()
        {
            IMethodData methodData = m_ConfigObject.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "NcmSecDescriptionText";
            methodData.Arguments.Add("labelKey", "Text_CpCertificatesLabel");

            // Execute the Method
            m_ConfigObject.BaseActions.CallMethod(methodData);
            // On a null return the field stays null, so TrustedClientGlobalSecurityLabel returns
            // null.
            if (methodData.ReturnValue != null)
            {
                m_trustedClientDescription = methodData.ReturnValue.ToString();
            }
        }

        /// <summary>
        /// Gets the CP Server Certificate Label.
        /// </summary>
        private void GetCPServerCertificateLabel()
        {
            IMethodData methodData = m_ConfigObject.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "NcmSecDescriptionText";
            methodData.Arguments.Add("labelKey", "Text_AuthenticationLabel");

            // Execute the Method
            m_ConfigObject.BaseActions.CallMethod(methodData);
            if (methodData.ReturnValue != null)
            {
                // Same rule as the trusted-client label: with no return value
                // ServerCertificateGlobalSecurityLabel returns null.
                m_serverCertificateDescription = methodData.ReturnValue.ToString();
            }
        }
        #endregion
        #endregion
    }
}
