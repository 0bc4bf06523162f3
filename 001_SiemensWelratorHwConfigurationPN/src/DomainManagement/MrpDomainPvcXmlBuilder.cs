/*
 * Supplies the MRP-domain settings for the base builder: the name comes from the wrapped ACF, with
 * header section sec_MrpDomainsHeader, section prefix secMrp_ and its own template dialog.
 */
using System.Xml;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
    /// <summary>
    /// Class for updating pvc xml of Mrp-Domain
    /// </summary>
    internal class MrpDomainPvcXmlBuilder : DomainPvcXmlBuilder
    {
        private const string s_SectionMrpDomainsHeader = "sec_MrpDomainsHeader";
        private const string s_MrpDomainDialogName = "PN_MrpDomain_Dialog";

        public MrpDomainPvcXmlBuilder(AcfMediaRedDomain acfMrpDomain)
        {
            m_AcfMrpDomain = acfMrpDomain;
        }

        protected override string DomainName => m_AcfMrpDomain.DomainName;
        protected override string DomainsHeaderSection => s_SectionMrpDomainsHeader;
        protected override string SectionPrefix => "secMrp_";
        /// <summary>
        /// The dialog is loaded by name on first access and cached in m_DomainDialog, so every
        /// later edit by the base works on that same node.
        /// </summary>
        protected override XmlNode DomainDialog => m_DomainDialog ?? (m_DomainDialog = Domain.HwcnBasicsFacade.HwcnMetaService.GetDialog(s_MrpDomainDialogName));
        protected override IConfigBase Domain => m_AcfMrpDomain.ConfigObject;
    }
}
