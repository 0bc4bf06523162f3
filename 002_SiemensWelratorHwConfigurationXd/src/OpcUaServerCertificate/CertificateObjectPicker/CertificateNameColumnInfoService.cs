/*
 * Provides the localized caption and tooltip for the name column of the certificate object picker.
 */
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.FrameApplication.ObjectPicker;
using Siemens.Automation.UI.Controls;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateObjectPicker
{
    internal class CertificateNameColumnInfoService : INameColumnInfo
    {
        private ToolTipInfo m_TooltipInfo;
        /// <summary>
        /// The resource text is resolved in the current culture and then converted back into a
        /// MultiLanguageString, so the caption carries that culture's text rather than a resource
        /// reference.
        /// </summary>
        public MultiLanguageString Caption
        {
            get
            {
                return
                    (MultiLanguageString) new MultiLanguageString("Column_Id", typeof(OpcUaResources)).ToString(
                        CultureInfo.CurrentCulture); ;
            }
        }

        public ToolTipInfo ToolTipInfo
        {
            get
            {
                // The tooltip is built lazily on first access and then cached, so its caption and
                // help link keep the culture that was in effect at that moment.
                if (m_TooltipInfo == null) {
                    m_TooltipInfo = new ToolTipInfo(Caption.ToString(CultureInfo.CurrentCulture),
                                                    string.Format(CultureInfo.CurrentCulture, "oh-hlp:CTHWC/{0}", 1116601));
                }
                return m_TooltipInfo;
            }
        }
    }
}
