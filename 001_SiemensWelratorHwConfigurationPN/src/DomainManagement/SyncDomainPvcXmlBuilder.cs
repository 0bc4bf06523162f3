using System.Xml;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement {
  /// <summary>
  /// This class can be used to build a PVC XML file containing all the relevant ACF sections
  /// for showing the input controls to setup SyncDomains.
  /// </summary>
  internal class SyncDomainPvcXmlBuilder : DomainPvcXmlBuilder {
    // Section for Sync Domain and Sub Domain IDs
    private const string s_SectionSyncDomainsHeader = "sec_SyncDomainsHeader";
    // String specifying the Dialog to load for Sync Domain configuration via a special PVC XML file.
    private const string s_SyncDomainDialogName = "PN_SyncDomain_Dialog";

    private const string s_PvcXmlReservedIrtBandwidthLabelCaption = "ReservedIrtBandwidthLabel";
    private const string s_PvcXmlNotUsedPartColorLabelCaption = "NotUsedPartColorLabel";
    private const string s_PvcXmlActivateMrtDiagnosticsCheckboxCaption = "ActivateMrtDiagnosticsCheckBox";
    private const string s_PvcXmlActivateExpertModeCheckBoxCaption = "ActivateExpertModeCheckBox";
    private const string s_PvcXmlPermitUsageOfFastForwardingCheckBoxCaption = "PermitUsageOfFastForwardingCheckBox";

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="acfSyncDomain">The sync domain to build the PVC XML for</param>
    public SyncDomainPvcXmlBuilder(AcfSyncDomain acfSyncDomain) {
      // Every override in this class reads from this domain, so it must not be null.
      m_AcfSyncDomain = acfSyncDomain;
    }

    /// <summary>
    /// Name of the Sync Domain
    /// </summary>
    protected override string DomainName => m_AcfSyncDomain.DomainName;
    /// <summary>
    /// Name of the section for domains and subdomains header
    /// </summary>
    protected override string DomainsHeaderSection => s_SectionSyncDomainsHeader;
    /// <summary>
    /// Prefix for PVCView.XML Sections used to display a Sync Domain, prefix here used for all static PVCVIew.xml sections.
    /// </summary>
    protected override string SectionPrefix => "secSync_";

    /// <summary>
    /// Used to indicate a SyncMaster is present
    /// </summary>
    protected override bool IsSyncMasterAvailable => m_AcfSyncDomain.GetSyncMasterCore() != null;

    /// <summary>
    /// XMLNode for dialog properties
    /// </summary>
    protected override XmlNode DomainDialog {
      get {
        if (m_DomainDialog == null) {
          // The dialog is loaded once per builder and then reused. Changes made to the returned
          // node stay in place for later reads.
          m_DomainDialog = Domain.HwcnBasicsFacade.HwcnMetaService.GetDialog(s_SyncDomainDialogName);
        }
        return m_DomainDialog;
      }
    }

    /// <summary>
    /// IConfigBase (tool) object for this dialog
    /// </summary>
    protected override IConfigBase Domain => m_AcfSyncDomain.ConfigObject;

    /// <summary>
    /// Triggers a modification of the MainSection children
    /// </summary>
    /// <param name="pageElement"></param>
    /// <param name="controlPrefix"></param>
    protected override void ModifyMainSection(XmlNode pageElement, string controlPrefix) {
      // Each call removes its control only when the domain's flag says it is not needed. The calls
      // are independent of one another.
      ModifyMrtDiagnosticsNode(pageElement, controlPrefix);
      ModifyExpertModeNode(pageElement, controlPrefix);
      ModifyFastForwardingModeNode(pageElement, controlPrefix);
    }

    /// <summary>
    /// Triggers a modification of the DetailsSection children
    /// </summary>
    /// <param name="pageElement"></param>
    /// <param name="controlPrefix"></param>
    protected override void ModifyDetailsSection(XmlNode pageElement, string controlPrefix) {
      ModifyDetailsPageNode(pageElement, controlPrefix);
    }

    private void ModifyDetailsPageNode(XmlNode pageElement, string controlPrefix) {
      // devices using IRT flex present: form should look as defined in xml
      // otherwise remove the IRT related PVC UI elements
      if (m_AcfSyncDomain.HasDevicesUsingIrtFlex) {
        return;
      }

      string checkboxCaption = controlPrefix + s_PvcXmlReservedIrtBandwidthLabelCaption;
      string colorDescriptionCaption = controlPrefix + s_PvcXmlNotUsedPartColorLabelCaption;

      // remove unneeded entries in details domain section
      var controlNode = pageElement.SelectSingleNode(string.Format("//Control[@controlId = '{0}']/parent::ControlUnit", checkboxCaption));
      RemoveControlUnitWithNextRowBreak(controlNode);

      // remove unneeded entries in details domain section
      controlNode = pageElement.SelectSingleNode(string.Format("//Control[@controlId = '{0}']/parent::ControlUnit", colorDescriptionCaption));
      // Select the unit after the label's unit now, while it still directly follows the label, so
      // that the removals below cannot change what this finds.
      var boxNode = pageElement.SelectSingleNode(string.Format("//Control[@controlId = '{0}']/parent::ControlUnit/following-sibling::ControlUnit", colorDescriptionCaption));
      // Removing the following unit before the label's unit changes what the label's unit is
      // followed by. After the following unit and its RowBreak are gone, a RowBreak that came
      // after them also goes when the label's unit is removed.
      RemoveControlUnitWithNextRowBreak(boxNode);
      RemoveControlUnitWithNextRowBreak(controlNode);
    }

    private void ModifyMrtDiagnosticsNode(XmlNode pageElement, string controlPrefix) {
      // Diagnostics node needed for this AcfSyncDomain?
      if (m_AcfSyncDomain.IsMrtDiagnosticsNodeNeeded) {
        return;
      }

      // remove unneeded entries in main domain section
      string checkboxCaption = controlPrefix + s_PvcXmlActivateMrtDiagnosticsCheckboxCaption;
      var controlNode = pageElement.SelectSingleNode(string.Format("//Control[@controlId = '{0}']/parent::ControlUnit", checkboxCaption));
      RemoveControlUnitWithNextRowBreak(controlNode);
    }

    private void ModifyExpertModeNode(XmlNode pageElement, string controlPrefix) {
      // The same condition controls the fast forwarding checkbox, so it and the expert mode
      // checkbox are always shown or hidden together.
      if (m_AcfSyncDomain.IsExpertModeAndFFWVisible()) {
        return;
      }

      // remove checkbox if expert mode is not visible
      string checkboxCaption = controlPrefix + s_PvcXmlActivateExpertModeCheckBoxCaption;
      var controlNode = pageElement.SelectSingleNode(string.Format("//Control[@controlId = '{0}']/parent::ControlUnit", checkboxCaption));
      RemoveControlUnitWithNextRowBreak(controlNode);
    }

    private void ModifyFastForwardingModeNode(XmlNode pageElement, string controlPrefix) {
      if (m_AcfSyncDomain.IsExpertModeAndFFWVisible()) {
        return;
      }

      string checkboxCaption = controlPrefix + s_PvcXmlPermitUsageOfFastForwardingCheckBoxCaption;

      // remove unneeded entries in main domain section
      var controlNode = pageElement.SelectSingleNode(string.Format("//Control[@controlId = '{0}']/parent::ControlUnit", checkboxCaption));
      RemoveControlUnitWithNextRowBreak(controlNode);
    }

    /// <summary>
    /// Removes a ControlUnit together with a RowBreak that directly follows it, so no empty row is
    /// left behind. A null node is ignored, so a control missing from the dialog layout is skipped
    /// without error.
    /// </summary>
    private void RemoveControlUnitWithNextRowBreak(XmlNode controlUnitNode) {
      if (controlUnitNode == null) {
        return;
      }
      var controlUnitSiblingNode = controlUnitNode.NextSibling;
      if (controlUnitSiblingNode != null && controlUnitSiblingNode.ParentNode != null) {
        // delete following sibling RowBreak nodes
        if (controlUnitSiblingNode.Name == "RowBreak") {
          controlUnitSiblingNode.ParentNode.RemoveChild(controlUnitSiblingNode);
        }
      }
      // A node without a parent is not attached to a tree, so there is nothing to remove it from.
      if (controlUnitNode.ParentNode != null) {
        controlUnitNode.ParentNode.RemoveChild(controlUnitNode);
      }
    }
  }
}
