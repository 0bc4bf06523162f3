using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.MachineTailor;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Topology;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Port.PNBasic
{
    /// <summary>
    /// The controller of a port's interconnection page: the partner port it is linked to, the control that
    /// picks the partner, and the page's control ids, which carry the port's core id.
    /// </summary>
    public class PnBasicPortInterconnectionPVC : PropertyViewControllerBase, IDisposable
    {
        private const string s_DialogId = "PN_Port_Interconnection_Dialog";

        public PnBasicPortInterconnectionPVC(IServiceProvider viewContext, IConfigBase configObject, string coreId, IList<string> treeAnchors)
            : base(configObject, coreId, s_DialogId, treeAnchors)
        {
            ViewContext = viewContext;
            CoreId = coreId ?? string.Empty;
        }

        /// <summary>Raised after a link of the port to a partner was made or removed.</summary>
        public event EventHandler PortLinkChanged;

        protected IServiceProvider ViewContext { get; }

        private System.ComponentModel.Design.ServiceContainer m_ServiceContainer;

        /// <summary>The services the page's cell editors get: those of the view.</summary>
        protected System.ComponentModel.Design.ServiceContainer ServiceContainer => m_ServiceContainer ?? (m_ServiceContainer = new System.ComponentModel.Design.ServiceContainer(ViewContext));

        internal string CoreId { get; }

        public bool IsReadOnly { get; set; }

        /// <summary>The control that picks the partner port, once the page added it.</summary>
        protected Control PartnerPortControl { get; private set; }

        /// <summary>Whether the partner selection starts from the cable data of the local port.</summary>
        public virtual bool InitPartnerPortSelFromLocalCableGet => true;

        private IConfigBase m_SelectedPartnerPort;

        /// <summary>The partner port chosen on the page; until one is chosen, the port the local port is linked to (or null).</summary>
        protected virtual IConfigBase SelectedPartnerPort
        {
            get => m_SelectedPartnerPort ?? ConfigObject.ConfigObject.LinkAccess.GetLinkedObject((int)DeviceItemData.PortToPorts);
            set => m_SelectedPartnerPort = value;
        }

        /// <summary>Whether the port's partner is the programmable peer (machine tailoring) instead of a port.</summary>
        protected bool IsProgrammablePeerEnabled => ConfigObject != null && ConfigObject.IsProgrammablePeerEnabled();

        /// <summary>The drop-down that shows the partner port (single connection): the partner control or the first text box in it.</summary>
        protected Siemens.Automation.UI.Controls.TextBox DropDownDlg =>
            PartnerPortControl as Siemens.Automation.UI.Controls.TextBox
            ?? PartnerPortControl?.Controls.OfType<Siemens.Automation.UI.Controls.TextBox>().FirstOrDefault();

        /// <summary>An adapter that picks the partner of the port (the partner given, or any partner), read-only when asked.</summary>
        protected PropertyAdapterBase CreateObjectPickerPropertyAdapter(IConfigBase partnerPort, bool isReadOnly)
        {
            return new TopologyObjectPickerPropertyAdapter(ConfigObject, "PartnerPort", partnerPort, ConfigObject?.HwcnBasicsFacade, this, true,
                TopologyObjectPickerPropertyAdapter.AnyPartner, isReadOnly);
        }

        /// <summary>The partner's name changes show in the partner control.</summary>
        protected void RegisterChangesForPartnerPort()
        {
            SelectedPartnerPort?.Events.RegisterAttributeChanged("Name", OnPartnerPortChanged);
        }

        protected void UnregisterChangesForPartnerPort()
        {
            SelectedPartnerPort?.Events.UnregisterAttributeChanged("Name", OnPartnerPortChanged);
        }

        /// <summary>The partner control shows the partner (or the programmable peer) anew, the interconnection is drawn anew, and
        /// with <paramref name="updatePropertyView"/> the whole page.</summary>
        protected void UpdatePartnerPortControls(bool updatePropertyView)
        {
            if (DropDownDlg != null)
            {
                DropDownDlg.Text = IsProgrammablePeerEnabled ? PNFunctions.Heading_PnIoProgrammablePeer : PortUtility.GetPortName(SelectedPartnerPort);
            }
            UpdateInterconnectionImage();
            if (updatePropertyView)
            {
                PvcWrapper?.UpdatePropertyView();
            }
        }

        /// <summary>Has the page draw the interconnection (the port, its partner and the cable) anew.</summary>
        protected void UpdateInterconnectionImage()
        {
            PartnerPortControl?.Parent?.Invalidate(true);
        }

        private void OnPartnerPortChanged(object sender, ConfigObjectEventArgs e)
        {
            UpdatePartnerPortControls(false);
        }

        /// <summary>The id of the section of the page that shows the interconnection.</summary>
        protected virtual string PortInterconnectionSection => "sec_PortInterconnectionWithoutPDEVHeader";

        /// <summary>
        /// Gives the page's control ids the core id of the port (so several ports' pages can be open), each
        /// once.
        /// </summary>
        public static void PrepareXml(XmlNode targetNode, string coreId)
        {
            if (targetNode == null || string.IsNullOrEmpty(coreId))
                return;
            foreach (XmlAttribute id in targetNode.SelectNodes(".//*[@Id]").Cast<XmlNode>().Select(n => n.Attributes["Id"]))
            {
                if (!id.Value.StartsWith(coreId, StringComparison.Ordinal))
                    id.Value = coreId + id.Value;
            }
        }

        /// <summary>Whether the property adapters of the page are made for the selected node.</summary>
        protected virtual bool CreatePropertyAdaptersOrNot(string selectedNodeId)
        {
            return !string.IsNullOrEmpty(selectedNodeId) && selectedNodeId.Contains(PortInterconnectionSection);
        }

        protected virtual void AddPartnerPortControl(Control userCtrl)
        {
            PartnerPortControl = userCtrl;
        }

        protected virtual void InitializePartnerPortSelection()
        {
            if (PartnerPortControl != null)
            {
                PartnerPortControl.Enabled = !IsReadOnly;
            }
        }

        /// <summary>Called after a link of the port changed (also while an undo runs).</summary>
        protected virtual void ProcessPortLinkChangeAction(bool isActionDuringUndo)
        {
            PortLinkChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnDialogDestroy()
        {
            PartnerPortControl = null;
            base.OnDialogDestroy();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                PartnerPortControl = null;
            }
        }
    }
}
