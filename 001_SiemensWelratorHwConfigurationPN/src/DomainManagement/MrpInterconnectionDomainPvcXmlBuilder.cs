/*
 * Builds the subnet dialog entries for an MRP interconnection domain. Before delegating to the
 * base CreateDomainNodes, it rewrites participant and configuration heading texts in the cached
 * template with resource strings formatted with the domain name. This way the base copies already
 * show the final texts. Other settings mirror the MRP builder, with its own header section, prefix
 * and dialog name.
 */
using System.Xml;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
    // Inside the namespace, so that it is found before the namespace PNFunctions.Resources.
    using Resources = Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions;

    internal class MrpInterconnectionDomainPvcXmlBuilder : DomainPvcXmlBuilder
    {
        private const string s_SectionMrpInterconnectionDomainsHeader = "sec_MrpInterconnectionDomainsHeader";
        private const string s_MrpInterconnectionDomainDialogName = "PN_MrpInterconnectionDomain_Dialog";
        /// <summary>
        /// These constants are declared again here because the base constants are private.
        /// </summary>
        private const string s_AttributeName = "name";
        private const string s_SectionParticipantsHeader = "sec_ParticipantsHeader";
        public MrpInterconnectionDomainPvcXmlBuilder(AcfMediaRedInterconnectionDomain acfMrpInterconnectionDomain)
        {
            m_AcfMrpInterconnectionDomain = acfMrpInterconnectionDomain;
        }

        protected override string DomainName => m_AcfMrpInterconnectionDomain.DomainName;
        protected override string DomainsHeaderSection => s_SectionMrpInterconnectionDomainsHeader;
        protected override string SectionPrefix => "secMrpInterconnection_";
        protected override XmlNode DomainDialog => m_DomainDialog ?? (m_DomainDialog = Domain.HwcnBasicsFacade.HwcnMetaService.GetDialog(s_MrpInterconnectionDomainDialogName));
        protected override IConfigBase Domain => m_AcfMrpInterconnectionDomain.ConfigObject;

        /// <summary>
        /// Declared with new rather than override, so this version runs only when called through a
        /// reference of this type. A call through a DomainPvcXmlBuilder reference skips the heading
        /// rewrite.
        /// </summary>
        internal new void CreateDomainNodes(XmlNode subnetPropertyDialog)
        {
            // OverrideParticipantsHeader when dialog is an InterconnectionDomain dialog.
            // Mrp interconnection has a different header (participants are always clients)
            foreach (XmlNode child in DomainDialog.ChildNodes)
            {
                // First tries the attributes of the second child of this child's first child. A
                // missing position gives null from the ChildNodes indexer, and the
                // null-conditional chain then yields null.
                var attributeCollection = child?.FirstChild?.ChildNodes[1]?.Attributes;
                if (attributeCollection != null)
                {
                    var headingAttribute = attributeCollection?.GetNamedItem("text");
                    if (headingAttribute != null)
                    {
                        // Whatever value the attribute held is replaced, and continue skips the
                        // remaining checks for this child.
                        headingAttribute.Value = string.Format(Resources.Heading_MrpInterconnectionParticipants, DomainName);
                        continue;
                    }

                    // Fixes the expertmode Mrp interconnection domain header to "media redundancy interconnection domain" instead of "Domain"
                    attributeCollection = child?.ChildNodes[1]?.Attributes;
                    if (attributeCollection != null)
                    {
                        headingAttribute = attributeCollection?.GetNamedItem("text");
                    }

                    // Only the placeholder key text is replaced here. If the first lookup found no
                    // text attribute, headingAttribute stays null unless the child's second child
                    // carries one.
                    if (headingAttribute != null &&
                        headingAttribute.Value == "Resource.Heading_MediaRedundancyInterconnectionDomainConfiguration")
                    {
                        headingAttribute.Value = string.Format(Resources.Heading_MediaRedundancyInterconnectionDomainConfiguration, DomainName);
                        continue;
                    }
                }
                // This is reached for children whose nested lookups changed nothing. A
                // section-level participants header that still holds the placeholder key gets the
                // formatted text.
                if (child != DomainDialog.FirstChild) // XmlDeclaration is not needed
                {
                    if (child.Attributes != null &&
                        child.Attributes.GetNamedItem(s_AttributeName).Value == s_SectionParticipantsHeader &&
                        child.Attributes.GetNamedItem("text").Value == "Resource.Heading_MrpInterconnectionParticipants")
                    {
                        child.Attributes.GetNamedItem("text").Value = string.Format(Resources.Heading_MrpInterconnectionParticipants, DomainName);
                    }
                }
            }
            // Runs after the rewrite, so the base imports the changed headings.
            base.CreateDomainNodes(subnetPropertyDialog);
        }
    }
}
