namespace Siemens.Welrator.HwConfiguration.PNFunctions.NCM.PROFIsafeModule
{

    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Xml;

    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.CommonServices.Services;
    using Siemens.Automation.Opns.ObjectModel.ObjectModel;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping;

    /// <summary>
    /// Details controller for the correct ProfiSafe-F-address calculation
    /// for Large area with Advanced Safety Processing (LAASP) in combination with Numerical Control Module (NCM)
    /// </summary>
    public class NcmProfiSafeDetailsController : IDeviceDetalisControllerClient, IDetailsControllerBase, IDisposable
    {
        /// <summary>
        /// Gets the details controller base.
        /// Needed from the interface IDeviceDetalisControllerClient
        /// </summary>
        private IDetailsControllerBase DetailsControllerBase { get; }

        /// <summary>
        /// Private member, containing all controls which are needed
        /// to refresh.It stores (and manages) references from
        /// values, which are refreshed to the particular controllers
        /// </summary>
        private List<DetailsPropertyControllerBase> controlsShouldBeRefreshed = new List<DetailsPropertyControllerBase>();

        /// <summary>
        /// Initializes a new instance of the <see cref="NcmProfiSafeDetailsController"/> class.
        /// </summary>
        /// <param name="ideviceDetailsController">The ideviceDetailsController.</param>
        public NcmProfiSafeDetailsController(IDetailsControllerBase ideviceDetailsController)
        {
            // Stored without a null check. Every forwarded member dereferences it, so a null
            // argument fails on first use, not here.
            this.DetailsControllerBase = ideviceDetailsController;
        }

        #region Dispose

        /// <summary>
        /// Performs application-defined tasks associated with freeing,
        /// releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) has already released everything, so no finalization pass is needed for
            // this instance.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the list of controls to be refreshed.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the reference is dropped. The length controllers are not disposed here, and
                // no further refresh reaches them.
                controlsShouldBeRefreshed = null;
            }
        }

        #endregion Dispose

        #region IDetailsControllerBase members: HasLocal, HasRemote, HasReverse, PositionNumber, DetailsNodeIdSuffix

        /// <summary>
        /// Has local: Asks the Details Manager if the selected item has a local partner.
        /// </summary>
        /// <value>
        /// <c>true</c> if Details Manager is true; otherwise, <c>false</c>.
        /// </value>
        public bool HasLocal
        {
            get { return this.DetailsControllerBase.HasLocal; }
        }

        /// <summary>
        /// Has remote: Asks the Details Manager if the selected item has a remote partner.
        /// </summary>
        /// <value>
        /// <c>true</c> if Details Manager is true; otherwise, <c>false</c>.
        /// </value>
        public bool HasRemote
        {
            get { return this.DetailsControllerBase.HasRemote; }
        }

        /// <summary>
        /// Has reverse: Asks the Details Manager if the selected item has a reverse partner.
        /// </summary>
        /// <value>
        /// <c>true</c> if Details Manager is true; otherwise, <c>false</c>.
        /// </value>
        public bool HasReverse
        {
            get { return this.DetailsControllerBase.HasReverse; }
        }

        /// <summary>
        /// The Details Manager includes information about the slot to which the selected item
        /// was inserted
        /// <b>The detalsController works with index-based(!) slot-numbers :
        /// the slot-number of the device-level (=> dap-module) is 0, the first inserted submodule is slot 1.
        /// Please don't forget this, especially when you need the
        /// slot-number for searching a submodule by it's position !</b>
        /// </summary>
        public int PositionNumber
        {
            get { return this.DetailsControllerBase.PositionNumber; }
        }

        /// <summary>
        /// Gets the interface submodule.
        /// </summary>
        /// <value>
        /// The interface submodule.
        /// </value>
        public IConfigBase InterfaceSubmodule
        {
            get { return this.DetailsControllerBase.InterfaceSubmodule; }
        }

        /// <summary>
        /// Every submodule node contains a list of detail-views. Each tabpage is represented by a
        /// Section node, containing all the information for the hardware (and software) to
        /// be configured. As the name of the Section node is equal to the name of the
        /// detail view, the section node contains an unique key that is inserted as suffix
        /// (underscore followed by index number) in every child control
        /// </summary>
        /// <value>
        /// The details node identifier suffix.
        /// </value>
        public int DetailsNodeIdSuffix
        {
            get { return this.DetailsControllerBase.DetailsNodeIdSuffix; }
        }

        #endregion IDetailsControllerBase members: HasLocal, HasRemote, HasReverse, PositionNumber, DetailsNodeIdSuffix

        /// <summary>
        /// Creating the slot XML is not supported by this client.
        /// </summary>
        /// <param name="msRel">The relation.</param>
        /// <param name="dialogDetails">The dialog details.</param>
        /// <returns></returns>
        /// <exception cref="System.NotImplementedException">clients do not habe to implement this function!</exception>
        public System.Xml.XmlNode CreateSlotXML(string msRel, string dialogDetails)
        {
            // This always throws, so callers must not route slot XML creation through this client.
            throw new NotImplementedException("clients do not habe to implement this function!");
        }

        /// <summary>
        /// Calls the Client1 Callback (to the community actions) subscribed in the base UI Position.
        ///It can be used to refresh the Diagnostic address.
        /// </summary>
        public void ClientCallBack1(System.Windows.Forms.Control control)
        {
            // Currently, it is only used for UPL, not needed in the NCM P-SM.
        }

        #region IConfigPropertyContainer methods

        /// <summary>
        /// Returns all address objects used by propertyAdapter with the given name.
        /// </summary>
        /// <param name="adapterName">Name of the adapter.</param>
        /// <returns>
        /// List of address objects used by the given propertyAdapter.
        /// </returns>
        public IList<IPropertyContainer> GetAddressObjectsByPropertyAdapterNamePC(System.String adapterName)
        {
            return this.DetailsControllerBase.GetAddressObjectsByPropertyAdapterNamePC(adapterName);
        }

        /// <summary>
        /// Returns the local submodule with the position number of the device.
        /// The device must be an active device.
        /// </summary>
        /// <returns>
        /// A submodule specified as an IConfigBase
        /// </returns>
        public IConfigBase GetLocalSubmoduleByPositionnumber()
        {
            return this.DetailsControllerBase.GetLocalSubmoduleByPositionnumber();
        }

        #endregion

        /// <summary>
        /// Updates all View controllers.
        /// This method syncs the displayed values
        /// with the values of the Submodules.
        /// </summary>
        public void UpdateAllControls()
        {
            this.DetailsControllerBase.UpdateAllControls();
        }

        /// <summary>
        /// Exactly the same like UpdateAllControls(), but
        /// refreshes only specific Controls which value
        /// is somehow dependent from other parameters
        /// </summary>
        public void UpdateRefreshableControls()
        {
            // The base refresh runs first, so the two length fields are refreshed last, after the
            // values the base updates.
            this.DetailsControllerBase.UpdateRefreshableControls();

            // The list is null only after Dispose. This check makes a refresh after disposal skip
            // the length fields instead of throwing.
            if (this.controlsShouldBeRefreshed != null)
            {
                foreach (DetailsPropertyControllerBase d in this.controlsShouldBeRefreshed)
                {
                    d.Refresh();
                }
            }
        }

        /// <summary>
        /// Add the property container to this instance of details controller.
        /// This method is called by the Merger method
        /// Attention: if the slot - XML and the AddPYA are not written correctly
        /// there are null exceptions in the Debugger and the values are not displayed
        /// </summary>
        /// <param name="propertyContainer">The property container.</param>
        public void AddPropertyAdapters(IConfigPropertyContainer propertyContainer)
        {
            // A null container registers nothing and leaves the refresh list untouched. A non-null
            // container after Dispose reaches Add on a null list.
            if (propertyContainer == null)
            {
                return;
            }

            // The names passed here become the adapter names through Name. The template entries
            // renamed in EditSlotXML are expected to refer to these adapters.
            NcmProfiSafeLengthController lengthForwardController = new NcmProfiSafeLengthController("NcmForward", this);
            _ = propertyContainer.TryAddPropertyAdapter(lengthForwardController.Name, lengthForwardController.PropertyAdapter);

            NcmProfiSafeLengthController lengthReverseController = new NcmProfiSafeLengthController("NcmReverse", this);
            _ = propertyContainer.TryAddPropertyAdapter(lengthReverseController.Name, lengthReverseController.PropertyAdapter);

            // Controls which value, dependend from other properties have to be refreshed
            this.controlsShouldBeRefreshed.Add(lengthForwardController);
            // Both controllers join the refresh list whether or not TryAddPropertyAdapter accepted
            // them. Each call appends two more entries, and nothing here removes earlier ones.
            this.controlsShouldBeRefreshed.Add(lengthReverseController);
        }

        /// <summary>
        /// <para>
        /// Use this function for editing the given template slot from the container
        /// file ctyDriveSafetyStandard .
        /// </para>
        /// </summary>
        /// <param name="templateXml">The XML node (root node for ctyDrivingSafetyBase.gsd file)
        /// containing the Slot details node of the template. This node will be inserted into the
        /// Slot details node of the predecessor node (technology module).
        /// </param>
        public void EditSlotXML(XmlNode templateXml)
        {
            // A null template is left as it is, and no sections are renamed.
            if (templateXml == null)
            {
                return;
            }

            // The LengthForward for PROFIsafe F/O - Address with ASP in combination with NCM will be called
            // LengthNcmForward.
            string path = "descendant-or-self::Section[@name='DetailsNodeCatForward']";
            // SelectSingleNode returns only the first matching section, and descendant-or-self
            // also matches the template node itself. If no such section exists, the forward
            // lengths keep their template names.
            System.Xml.XmlNode xmn = templateXml.SelectSingleNode(path);
            if (xmn != null)
            {
                // The replace is a plain substring match over the whole section markup, attribute
                // values included, so any name containing "LengthForward" gets "Ncm" inserted too.
                // The new name does not contain the old one, so running this again changes
                // nothing.
                xmn.InnerXml = xmn.InnerXml.Replace("LengthForward", "LengthNcmForward");
            }

            path = "descendant-or-self::Section[@name='DetailsNodeCatReverse']";
            xmn = templateXml.SelectSingleNode(path);
            if (xmn != null)
            {
                // Same rule as the forward section: every "LengthReverse" substring in this
                // section is renamed, and a second pass finds nothing left to replace.
                xmn.InnerXml = xmn.InnerXml.Replace(
                    "LengthReverse",
                    "LengthNcmReverse");
            }
        }
    }
}
