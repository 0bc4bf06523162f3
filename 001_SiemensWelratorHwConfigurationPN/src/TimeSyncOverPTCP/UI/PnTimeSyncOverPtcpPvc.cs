/*
 * Shows and edits the PTCP time synchronization settings of a configuration object in a property
 * view. FillNodeInfo gives the PTCP tree anchor its section node with a localized heading, and
 * CreatePropertyAdapters adds a read-only domain-name text box and a sync-role combo box, then
 * fills the combo box choices. The combo box reads the adjusted role through PnAttributeUtility
 * and writes the raw PnTimeSyncOverPtcpRole attribute. It also listens for changes to that
 * attribute, so edits made elsewhere show up here. Control ids are built from ControlPrefix, which
 * is unique per instance because the constructor passes a fresh prefix to the base.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.TimeSyncOverPTCP.UI
{
    /// <summary>
    /// PVC-class for the parameterization of the time synchronization over PTCP.
    /// </summary>
    public class PnTimeSyncOverPtcpPvc : PropertyViewControllerBase, IDisposable
    {
        /// <summary>
        /// identifier of the tree anchor of the PTCP time synchronization section
        /// </summary>
        const string s_TreeNodePTCP = "ParameterPTCPTimeSynchronizationMenu";
        /// <summary>
        /// Node id looked up under the tree hierarchy when the PTCP anchor is requested.
        /// </summary>
        const string s_SectionPTCP = "sec_TimeSyncOverPTCPHeader";
        /// <summary>
        /// The ControlPrefix keeps ids of separate controller instances apart;
        /// CreatePropertyAdapters also uses this id to tell whether the adapters already exist.
        /// </summary>
        string idTimeSyncOverPTCPDomainTextBox
        {
            get { return this.ControlPrefix + "TimeSyncOverPTCPDomainTextBox"; }
        }
        string idSyncRoleComboBox
        {
            get { return this.ControlPrefix + "SyncRoleComboBox"; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public PnTimeSyncOverPtcpPvc(IConfigBase configObject, string coreId, IList<string> treeAnchors)
            : base(configObject, ControlPrefixCreator.GetUniqueString(), coreId, treeAnchors)
        {
        }

        public void Dispose()
        {
            // Standard dispose pattern: the virtual overload does the work, then finalization is
            // suppressed.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        protected override IRequestedNodeInfo FillNodeInfo(string anchorId, string parentNodeId,
            string parentNodeText, string parentNodeAccName)
        {
            XmlNode treeNode = null;
            // Only the PTCP anchor is handled here; any other anchor leaves treeNode null and
            // falls through to the base implementation.
            switch (anchorId)
            {
                case (s_TreeNodePTCP):
                    // Builds an XPath such as TreeNode[@nodeID='sec_TimeSyncOverPTCPHeader'] to
                    // pick the matching child of the dialog's tree hierarchy.
                    treeNode = GetXmlTreeHierarchyNode(this.GetXmlDialogContainingNode()).SelectSingleNode(
                        "TreeNode[@nodeID='" + s_SectionPTCP + "']");
                    if (treeNode != null && treeNode.Attributes != null)
                    {
                        // Replaces the node's text attribute with the localized heading, so the
                        // tree shows the translated section name.
                        treeNode.Attributes["text"].Value = PNFunctions.Heading_TimeSyncOverPTCP;
                    }
                    break;
            }

            // Also reached when the PTCP anchor matched but the section node was not found.
            if (treeNode == null)
            {
                return base.FillNodeInfo(anchorId, parentNodeId, parentNodeText, parentNodeAccName);
            }

            IRequestedNodeInfo info = new RequestedNodeInfo(treeNode);
            return info;
        }

        protected override void CreatePropertyAdapters(ConfigPropertyContainer propertyContainer)
        {
            base.CreatePropertyAdapters(propertyContainer);

            if (propertyContainer == null)
                throw new ArgumentNullException(nameof(propertyContainer));

            // The text box id acts as a marker: if it is already present, both adapters were added
            // earlier, so returning here avoids duplicates.
            if ((propertyContainer.Properties != null) &&
                (propertyContainer.Properties.Contains(this.idTimeSyncOverPTCPDomainTextBox)))
                return;

            PropertyAdapterBase adapterTSDN = CreateAdapterDomainTextBox();
            propertyContainer.Add(adapterTSDN);

            PropertyAdapterBase adapterWADCB = CreateAdapterSyncRoleComboBox();
            propertyContainer.Add(adapterWADCB);

            // Must follow the Add calls, because it looks the combo box adapter up by id.
            InitializeSyncRoleComboBox();
        }

        private object GetHandlerTimeSyncOverPTCPDomainTextBox(PropertyAdapterBase info)
        {
            // Reads the domain name as a string, with "PTCPTimedomain01" passed as the fallback
            // value.
            return ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<string>(
                "TimeSyncDomainName", new AttributeAccessCode(), "PTCPTimedomain01" );
        }

        private object GetHandlerSyncRoleComboBox(PropertyAdapterBase info)
        {
            // Converts the role enum to int so it matches the int values stored in the combo box's
            // NamedValues.
            return Convert.ToInt32(
                PnAttributeUtility.GetAdjustedTimeSyncRole(ConfigObject));
        }

        /// <summary>
        /// Stores the selected int as-is; the getter returns the adjusted role, so what is shown
        /// can differ from what was written.
        /// </summary>
        private void SetHandlerSyncRoleComboBox(PropertyAdapterBase info, object value)
        {
            ((IConfigObject)ConfigObject).AttributeAccess.SetAnyAttribute<int>(
                "PnTimeSyncOverPtcpRole", Convert.ToInt32(value));
        }

        private void InitializeSyncRoleComboBox()
        {
            var values = new List<NamedValue>();

            var accessCode = new AttributeAccessCode();
            // Supported roles come from an enumerated attribute; accessCode records whether the
            // read succeeded.
            var suppRoles = ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<ICompositeAttribute>(
                "Xdd:PnTimeSyncOverPtcpSuppRoles/Enumerated", accessCode, null);
            // On a failed read, values stays empty and the combo box ends up disabled below.
            if (accessCode.IsOkay)
            {
                var label_NotSynchronized = new MultiLanguageString("Heading_NotSynchronized", typeof(PNFunctions));
                var label_SyncMaster = new MultiLanguageString("Heading_SyncMaster", typeof(PNFunctions));
                var label_SyncSlave = new MultiLanguageString("Heading_SyncSlave", typeof(PNFunctions));
                var label_SyncDevice = new MultiLanguageString("Heading_SyncDevice", typeof(PNFunctions));

                foreach (ICompositeAttribute child in suppRoles.Children)
                {
                    // Parses case-insensitively, so a child value of "syncmaster" maps to
                    // SyncMaster; a string that names no member makes Enum.Parse throw.
                    var role = (AttributeValues.PnTimeSyncOverPtcpRole)Enum.Parse(typeof(AttributeValues.PnTimeSyncOverPtcpRole), child.Value, true);
                    // Roles without a case here are not offered as choices.
                    switch (role)
                    {
                        case AttributeValues.PnTimeSyncOverPtcpRole.NotSynchronized:
                            values.Add(new NamedValue(label_NotSynchronized, Convert.ToInt32(role)));
                            break;
                        case AttributeValues.PnTimeSyncOverPtcpRole.SyncMaster:
                            values.Add(new NamedValue(label_SyncMaster, Convert.ToInt32(role)));
                            break;
                        case AttributeValues.PnTimeSyncOverPtcpRole.SyncDevice:
                            values.Add(new NamedValue(label_SyncDevice, Convert.ToInt32(role)));
                            break;
                    }
                }
            }

            this[this.idSyncRoleComboBox].NamedValues = values;
            // Refreshes the adapter so it reloads the new choice list and the current value.
            this[this.idSyncRoleComboBox].Refresh(PropertyChangedReason.ObjectChanged, true);
            // With zero or one choice there is nothing to pick. For example, if only
            // NotSynchronized is supported, the count is 1 and the combo box is disabled.
            if (values.Count <= 1)
            {
                this[this.idSyncRoleComboBox].Enable = false;
            }
        }
        #region Create Adapters
        internal PropertyAdapterBase CreateAdapterDomainTextBox()
        {
            // No set handler is given and ReadOnly is set, so the domain name can only be
            // displayed.
            var propAdapter = CreateThinPropertyAdapter(this.idTimeSyncOverPTCPDomainTextBox, typeof(string), this.GetHandlerTimeSyncOverPTCPDomainTextBox, null);
            propAdapter.Enable = true;
            propAdapter.ReadOnly = true;
            return propAdapter;
        }

        internal PropertyAdapterBase CreateAdapterSyncRoleComboBox()
        {
            // Getter and setter translate between the combo box's int value and the role
            // attributes.
            var propAdapter = CreateThinPropertyAdapter(this.idSyncRoleComboBox, typeof(int),
                this.GetHandlerSyncRoleComboBox, this.SetHandlerSyncRoleComboBox);

            //enable to synchronize changes made in OV page
            RegisterForAttributeChange("PnTimeSyncOverPtcpRole", propAdapter);

            return propAdapter;
        }
        #endregion
    }
}
