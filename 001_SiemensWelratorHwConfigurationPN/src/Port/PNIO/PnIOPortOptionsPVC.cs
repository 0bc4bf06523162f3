/*
 * Adds an end-of-sync-domain checkbox to the basic port options property page for PROFINET IO
 * ports. The checkbox is a thin property adapter whose get and set handlers read and write the
 * port's PnIrtPortSyncDomainBoundary attribute. It is created before the base page's own adapters.
 * While the dialog exists, the class listens to the port object's change events and refreshes the
 * control after an undo touches that attribute. The limitations step enables or clears the
 * checkbox depending on port support and deactivation, and a description provider supplies the
 * undo text for changes to it.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.EditorSupport.HwcnPropertyView;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Port.PNBasic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Port.PNIO
{
    public class PnIOPortOptionsPVC : PnBasicPortOptionsPVC
    {
        /// <summary>
        /// Property and control ID of the checkbox, built once from CoreId so each port's page gets
        /// its own ID; it is the key for the adapter, the indexer lookups and RefreshControl.
        /// </summary>
        private string m_IdEndOfSyncDomainCheckBox;

        /// <summary>
        /// Creates a new instance of the <see cref="PnIOPortOptionsPVC"/> class.
        /// </summary>
        /// <param name="viewContext">context of the CPU's factory object. Usually the editor</param>
        /// <param name="configObject"> config object</param>
        /// <param name="coreId">model object id</param>
        /// <param name="treeAnchors">id of corresponding anchor tree node</param>        
        public PnIOPortOptionsPVC
        (
            IServiceProvider viewContext,
            IConfigBase configObject,
            string coreId,
            IList<string> treeAnchors
        ) : base(viewContext, configObject, coreId, treeAnchors)
        {
            // For example, a CoreId of "P1" yields "P1EndOfSyncDomainCheckBox".
            this.m_IdEndOfSyncDomainCheckBox = string.Format("{0}EndOfSyncDomainCheckBox", this.CoreId);
        }

        #region PortOptionsPVC

        protected override string PortOptionsSection
        {
            get { return "sec_PortOptionsHeader"; }
        }

        protected override IRequestedNodeInfo FillNodeInfo(string anchorId, string parentNodeId, string parentNodeText, string parentNodeAccName)
        {
            return base.FillNodeInfo(anchorId, parentNodeId, parentNodeText, parentNodeAccName);
        }

        protected override void OnRequestPropertyPageContent(IAcfTreeEntry requestingTreeEntry, IConfigPropertyContainer propertyContainer)
        {
            if (requestingTreeEntry == null)
            {
                throw new ArgumentNullException("requestingTreeEntry");
            }

            // Only tree entries whose client ID contains the port options section name (the same
            // text PortOptionsSection returns) get page content; other entries receive nothing
            // from this class or its base.
            if (requestingTreeEntry.ClientId.Contains("sec_PortOptionsHeader"))
            {
                base.OnRequestPropertyPageContent(requestingTreeEntry, propertyContainer);
            }
        }

        /// <summary>
        /// Runs the IO-specific adapter creation first and the base one second, and both write into
        /// the same container.
        /// </summary>
        protected override void CreatePropertyAdaptersForPage(IConfigPropertyContainer propertyContainer, string nodeId, string pageId)
        {
            // create own propetyadapters
            this.CreatePropertyAdaptersIOPortOptions(propertyContainer);

            // add thin property adapters for PortOptionsPVC into IPropertyContainer.
            base.CreatePropertyAdaptersForPage(propertyContainer, nodeId, pageId);
        }

        private void OnPortObjectChanged(object sender, ConfigObjectEventArgs args)
        {
            // Only events flagged CreatedDuringUndo for the PnIrtPortSyncDomainBoundary attribute
            // refresh the checkbox; all other change events are ignored here.
            if (args.CreatedDuringUndo && args.Attribute == "PnIrtPortSyncDomainBoundary")
            {
                this.RefreshControl(this.m_IdEndOfSyncDomainCheckBox);
            }
        }

        protected override void OnDialogInitialized()
        {
            if (this.ConfigObject != null)
            {
                // Subscribes before base initialization runs; the matching removal is in
                // OnDialogDestroy, and without it the port object would keep calling into a closed
                // page.
                this.ConfigObject.Events.ObjectChanged += new ConfigObjectEventHandler(this.OnPortObjectChanged);
            }

            base.OnDialogInitialized();
        }

        protected override void OnDialogDestroy()
        {
            if (this.ConfigObject != null)
            {
                // A new delegate over the same instance and method compares equal to the one added
                // in OnDialogInitialized, so this removes that handler.
                this.ConfigObject.Events.ObjectChanged -= new ConfigObjectEventHandler(this.OnPortObjectChanged);
            }

            base.OnDialogDestroy();
        }

        protected override bool InitializeLimitationsSection(bool portDeactivated)
        {
            // The checkbox is only touched when the base limitations step succeeds; otherwise
            // false is passed through and the checkbox keeps its state.
            if (base.InitializeLimitationsSection(portDeactivated))
            {
                // PCD checkbox:
                if (PortUtility.IsPnIrtPortSyncDomainBoundarySupported(this.ConfigObject) && !portDeactivated)
                {
                    this[this.m_IdEndOfSyncDomainCheckBox].Enable = true;
                }
                else
                {
                    this[this.m_IdEndOfSyncDomainCheckBox].Enable = false;
                    this[this.m_IdEndOfSyncDomainCheckBox].PropertyValue = false; //<--- we have to do this... otherwise it has a faulty checked state internal
                    this[this.m_IdEndOfSyncDomainCheckBox].ReValidate();
                }

                return true;
            }

            return false;
        }

        protected override bool HasSupportedBoundary()
        {
            // A port counts as having a supported boundary if the base reports one or if it
            // supports the sync domain boundary.
            return base.HasSupportedBoundary() || PortUtility.IsPnIrtPortSyncDomainBoundarySupported(this.ConfigObject);
        }
        #endregion

        #region PNIOPortOptionsPVC

        internal void CreatePropertyAdaptersIOPortOptions(IConfigPropertyContainer propertyContainer)
        {
            // Adapters are only created for containers that are also data binding property
            // containers; for any other container nothing is added and no attribute change is
            // registered.
            if (!(propertyContainer is Automation.Basics.DataBinding.IPropertyContainer))
            {
                return;
            }

            PropertyAdapterBase adapter = this.CreateThinPropertyAdapter(this.m_IdEndOfSyncDomainCheckBox, typeof(bool), this.GetHandlerEndOfSyncDomainCheckBox, this.SetHandlerEndOfSyncDomainCheckBox);
            adapter.DescriptionProvider = this.IOPortOptionsDescriptionProvider;
            this.TryAddPropertyAdapter(propertyContainer, adapter, this.m_IdEndOfSyncDomainCheckBox);

            // Registers the adapter for changes of the same attribute its get and set handlers
            // use.
            this.RegisterForAttributeChange("PnIrtPortSyncDomainBoundary", adapter);
        }

        private object GetHandlerEndOfSyncDomainCheckBox(PropertyAdapterBase info)
        {
            return Utility.LoadCheckBoxValue(this.ConfigObject, "PnIrtPortSyncDomainBoundary");
        }

        private void SetHandlerEndOfSyncDomainCheckBox(PropertyAdapterBase info, object value)
        {
            // Convert.ToBoolean turns a null value into false and throws for text that is not a
            // boolean.
            Utility.SaveCheckBoxValue(this.ConfigObject, "PnIrtPortSyncDomainBoundary", Convert.ToBoolean(value));
        }

        private void IOPortOptionsDescriptionProvider(Automation.Basics.DataBinding.IPropertyAdapter propertyAdapter, Automation.CommonServices.ICommand command,
           out Automation.Basics.MultiLanguageString simpleDescription, out Automation.Basics.MultiLanguageString detailedDescription, out Automation.Basics.MultiLanguageString tooltipText)
        {
            // Without a command every output is "default", the same result adapters other than the
            // checkbox get.
            if (command == null)
            {
                simpleDescription = "default";
                detailedDescription = "default";
                tooltipText = "default";
                return;
            }

            // Slot 0 receives the checkbox heading below, slot 1 the port undo text and slot 2 the
            // port's name; together they fill the Undo_Modify resource.
            object[] parameter = new object[3];
            parameter[1] = new Automation.Basics.MultiLanguageString("Undo_Port", typeof(PNFunctions));
            parameter[2] = AttributeUtilities.GetName(this.ConfigObject);

            if (propertyAdapter.PropertyName == this.m_IdEndOfSyncDomainCheckBox)
            {
                parameter[0] = Utility.GetResourceString("Heading_EndOfSyncDomain");
                simpleDescription = new Automation.Basics.MultiLanguageString("Undo_Modify", typeof(PNFunctions), parameter);
                detailedDescription = "ReturnDetailedDescription";
                tooltipText = "ReturnTooltipText";
            }
            else
            {
                simpleDescription = "default";
                detailedDescription = "default";
                tooltipText = "default";
            }
        }

        #endregion
    }
}
