using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.CommonInterface.Isochron;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Attributes;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt.SCA;
using EngineeringSystemState = Siemens.Welrator.HwConfiguration.Basics.Basics.EngineeringSystemStates;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt
{
    /// <summary>
    /// Acf for Send-Clock-Alignment
    /// </summary>
    [Acf("AcfPnIrtSendClockAlignment", 20, 0, 0, 0)]
    public sealed class AcfPnIrtSendClockAlignment : AcfBase
    {
        /// <summary>
        /// The edit modes supported by this Acf
        /// </summary>
        private static readonly string[] s_EditModes = new[] { "PropertyPage", "EmbeddedPropertyPage", "SelectedProperties" };

        /// <summary>
        /// Attribute: PnIoSendClockFactor
        /// </summary>
        private const string c_PnIoSendClockFactor = "PnIoSendClockFactor";

        /// <summary>
        /// Current interface name
        /// </summary>
        private string CurrentInterfaceName
        {
            // The interface name fills the message parameter in most consistency errors below, so
            // renaming the object changes the logged text.
            get { return ConfigObject.GetName(); }
        }

        /// <summary>
        /// The ConfigObject
        /// </summary>
        IConfigBase ConfigObject
        {
            get
            {
                // Valid only after base.InitAcf has set the AcfManager; every member that touches
                // ConfigObject depends on that.
                return this.AcfManager.ConfigObject;
            }
        }

        /// <summary>
        /// Provides the SyncDomain for the ConfigObject
        /// </summary>
        private IAcfSyncDomain AcfSyncDomain
        {
            get
            {
                // Looked up again on every access, so a changed sync domain assignment is picked
                // up without caching.
                IConfigObject syncDomain = NavigationUtilities.GetSyncDomainOfInterface(this.AcfManager.ConfigObject);

                // Null when the interface has no sync domain, or when that domain has no Acf of
                // this name implementing IAcfSyncDomain.
                return syncDomain?.AcfManager.GetAcfByName("AcfSyncDomain") as IAcfSyncDomain;
            }
        }
        /// <summary>
        /// The IOController
        /// </summary>
        private IConfigBase m_IOController;

        /// <summary>
        /// The IOController
        /// </summary>
        private IConfigBase IOController
        {
            get
            {
                // Cached on first successful lookup so InitActions and CloseActions reach the same
                // controller object. A null result is not cached and is retried on the next
                // access.
                if (m_IOController == null)
                {
                    m_IOController = NavigationUtilities.GetIOControllerIOSystemCarrier(this.AcfManager.ConfigObject);
                }
                return m_IOController;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="acfInfo">Acf information</param>
        public AcfPnIrtSendClockAlignment(IAcfInfo acfInfo) : base(acfInfo)
        {
        }

        /// <summary>
        /// Init Acf
        /// </summary>
        /// <param name="acfManager">Acf manager that owns this Acf</param>
        public override void InitAcf(IAcfManager acfManager)
        {
            if (acfManager == null)
            {
                throw new ArgumentNullException(nameof(acfManager));
            }

            // BaseActions is read from the argument because this.AcfManager is not yet assigned at
            // this point.
            IBaseActions baseActions = acfManager.ConfigObject.BaseActions;
            // Must run before InitActions, which reaches the config object through
            // this.AcfManager.
            base.InitAcf(acfManager);

            // Register the actions
            InitActions();

            if (baseActions != null)
            {
                // FinalizeInit only registers the upload step; the step itself runs later from the
                // action manager.
                baseActions.FinalizeInit += FinalizeInit;
            }
        }

        /// <summary>
        /// Prepare Acf to be removed.
        /// </summary>
        public override void PrepareRemove()
        {   // Unregister the actions
            // Handlers are removed before base.PrepareRemove, while AcfManager still leads to the
            // config object they were registered on.
            CloseActions();
            base.PrepareRemove();
        }

        #region Actions

        /// <summary>
        /// Init all actions
        /// </summary>
        private void InitActions()
        {
            IBaseActions baseActions = this.AcfManager.ConfigObject.BaseActions;

            this.AcfManager.ConfigObject.Events.RegisterAttributeChanged("PnIrtSendClockSynchronizationMode",
                                                                         OnIrtSendClockSynchronizationModeChanged);
            this.AcfManager.ConfigObject.Events.RegisterAttributeChanged(c_PnIoSendClockFactor,
                                                                         OnSendClockChanged);
            this.AcfManager.ConfigObject.Events.RegisterAttributeChanged("PnPdevParametrizationDecentral",
                                                                         OnPnPdevParametrizationDecentralChanged);
            // The name, priority 5000 and handler must match the call in CloseActions exactly, or
            // the handler stays registered.
            baseActions.RegisterMulticastMethod("CheckConsistency", 5000, MethodCheckConsistency);
            ((IConfigObject)IOController)?.Events.RegisterAttributeChanged("PnIrtSyncRole", OnIrtSyncRoleChanged);
            // The same edit-mode list is used in CloseActions, so the two registrations stay
            // paired.
            baseActions.RegisterForEditAction(s_EditModes, EditInit);
        }

        /// <summary>
        /// Close all actions
        /// </summary>
        private void CloseActions()
        {
            IBaseActions baseActions = this.AcfManager.ConfigObject.BaseActions;

            this.AcfManager.ConfigObject.Events.UnregisterAttributeChanged("PnIrtSendClockSynchronizationMode",
                                                                           OnIrtSendClockSynchronizationModeChanged);
            this.AcfManager.ConfigObject.Events.UnregisterAttributeChanged(c_PnIoSendClockFactor,
                                                                           OnSendClockChanged);
            this.AcfManager.ConfigObject.Events.UnregisterAttributeChanged("PnPdevParametrizationDecentral",
                                                                           OnPnPdevParametrizationDecentralChanged);
            baseActions.UnregisterMulticastMethod("CheckConsistency", 5000, MethodCheckConsistency);
            ((IConfigObject)IOController)?.Events.UnregisterAttributeChanged("PnIrtSyncRole", OnIrtSyncRoleChanged);
            baseActions.UnregisterForEditAction(s_EditModes, EditInit);
            baseActions.FinalizeInit -= FinalizeInit;
        }

        /// <summary>
        /// Init the edit action
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="eventArgs">The event args</param>
        private void EditInit(object sender, ActionInitEventArgs eventArgs)
        {
            // EditPrepare runs as step 1000 of the edit action.
            eventArgs.ActionManager.RegisterForStep(1000, EditPrepare);
        }

        /// <summary>
        /// Prepare the edit action
        /// </summary>
        /// <param name="sequenceNumber">The step identifier</param>
        /// <param name="data">The data</param>
        private void EditPrepare(int sequenceNumber, IActionData data)
        {
            // No data means there is nothing to attach adapters to.
            if (data == null)
            {
                return;
            }
            // Throws InvalidCastException if an edit action passes other data.
            var editData = (IEditActionData)data;

            // Define blacklist
            IList<string> blackList = new List<string>
            {
                // Block parameter assignment in RT Resources category
                "ParameterRealtimeSettingsMenu",

                // Block parameter assignment here as duplicates are not allowed
                "ParameterInterfaceOptionsMenu"
            };

            // Check if PropertyDialog or BulkProperty-Dialog (SelectedProperties...)
            if (editData.EditMode == "SelectedProperties")
            {
                // Only the bulk dialog (SelectedProperties) gets the extra adapters; the property
                // page modes just return.
                IConfigBase configObject = this.AcfManager.ConfigObject;
                // Get adapter for attributes to set
                IActionDataEditItem editItem = editData.GetFirstItem(configObject, ActionObjectRoles.EditRoot) as IActionDataEditItem;
                PropertyAdapterBase sendClockAlignmentModePropertyAdapter = null;
                PropertyAdapterBase sendClockPropertyAdapter = null;

                // Add adapter for synchronization attributes and delete duplicates
                using (var dataBinder = new PnIrtIFCentralPvc(data.CurrentObject,
                                                              "PN_Controller_Dialog",
                                                              blackList,
                                                              null))
                {
                    // Both adapters are created together, and only when the item lists the
                    // alignment-mode combo box. After that, the add is attempted on this and every
                    // later iteration.
                    foreach (var adapterName in editItem.AdapterNames)
                    {
                        if (adapterName == "SendClockAlignmentModeComboBox")
                        {
                            sendClockAlignmentModePropertyAdapter = dataBinder.CreateSendClockAlignmentModePropertyAdapter();
                            sendClockPropertyAdapter = dataBinder.CreateSendclockPropertyAdapter();
                        }

                        if (sendClockAlignmentModePropertyAdapter != null && sendClockPropertyAdapter != null)
                        {
                            editItem.TryAddPropertyAdapter(sendClockAlignmentModePropertyAdapter);
                            editItem.TryAddPropertyAdapter(sendClockPropertyAdapter);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called when the value of the PnPdevParametrizationDecentral attribute changed
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">Event arguments</param>
        private void OnPnPdevParametrizationDecentralChanged(object sender, ConfigObjectEventArgs e)
        {
            // Undo replays stored values, so no follow-up attribute writes are made during undo.
            if (e == null || e.CreatedDuringUndo)
            {
                return;
            }

            // Only a decentral PDEV forces local alignment. Switching back does not restore an
            // earlier alignment.
            if (AttributeUtilities.IsDecentralPDEV(this.ConfigObject))
            {
                // Set SendClockAlignment to local
                SetSendClockAlignmentToLocal();
            }
        }

        /// <summary>
        /// Called when the value of the PnIoSendClockFactor attribute changed
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">Event arguments</param>
        private void OnSendClockChanged(object sender, ConfigObjectEventArgs e)
        {
            if (e == null || e.CreatedDuringUndo)
            {
                return;
            }

            // A new send clock factor may change which CACF applies, so it is copied again from
            // the leading IO system.
            SynchronizeCacfWithLeadingIOSystem();
        }

        /// <summary>
        /// Called when the value of the attribute changed
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">Event arguments</param>
        private void OnIrtSendClockSynchronizationModeChanged(object sender, ConfigObjectEventArgs e)
        {
            if (e == null || e.CreatedDuringUndo)
            {
                return;
            }

            SynchronizeCacfWithLeadingIOSystem();
        }

        /// <summary>
        /// Find and synchronize leading IO-System
        /// </summary>
        private void SynchronizeCacfWithLeadingIOSystem()
        {
            ISendClockAlignmentPeriphery periphery = SendClockAlignmentPeripheryFactory.CreateSendClockAlignmentPeriphery(ConfigObject);
            // Without a leader, or when the periphery is not flagged IsAligned, the IO system
            // keeps its current CACF.
            if (periphery == null || periphery.AlignmentLeader == null || !periphery.AlignmentStates.HasFlag(AlignmentStates.IsAligned))
            {
                return;
            }

            // The leader is searched only among the interface submodules of this CPU; a leader
            // found elsewhere ends the sync.
            ICoreObject alignmentLeaderInterface = NavigationUtilities.GetInterfaceSubmodules(NavigationUtilities.GetCpu(ConfigObject.CoreObject)).Find(periphery.AlignmentLeader.ObjectId);
            if (alignmentLeaderInterface == null)
            {
                return;
            }

            var alignmentLeaderIOSystem = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(alignmentLeaderInterface.GetConfigObject());
            if (alignmentLeaderIOSystem == null)
            {
                return;
            }

            // Falls back to 1 when the leader's PnIsoCacf cannot be read. Example: a leading IO
            // system with PnIsoCacf 4 makes this interface's IO system 4 as well.
            int cacf = alignmentLeaderIOSystem.AttributeAccess.GetAnyAttribute<int>("PnIsoCacf", new AttributeAccessCode(), 1);
            SetCacfOnIOSystem(cacf);
        }

        /// <summary>
        /// Defines the leading IO-System
        /// </summary>
        /// <param name="cacf">The cacf</param>
        private void SetCacfOnIOSystem(int cacf)
        {
            // The target is the IO system fed by this interface; an interface without one is left
            // alone.
            IConfigObject io = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(this.ConfigObject);
            if (io == null)
            {
                return;
            }

            // The value is written unchanged; no range check is made here.
            io.AttributeAccess.SetAnyAttribute("PnIsoCacf", cacf);
        }

        /// <summary>
        /// The IRT sync role of the IO-Controller has changed. Set SendClockAlignment to local if participants of the sync domain are already synchronized
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ConfigObjectEventArgs"/> instance containing the event data.</param>
        private void OnIrtSyncRoleChanged(object sender, ConfigObjectEventArgs e)
        {
            // The sync role is read from the cached IO controller; with none, nothing changes.
            if (e.CreatedDuringUndo || this.IOController == null)
            {
                return;
            }

            // A sync role of 1 leaves the alignment untouched. An unreadable role counts as 0 and
            // goes on to the domain check.
            if (this.IOController.AttributeAccess.GetAnyAttribute<byte>("PnIrtSyncRole", new AttributeAccessCode(), 0) == 1)
            {
                return;
            }

            // Only the concrete AcfSyncDomain exposes SomeParticipantsSynchronized; any other
            // implementation skips the reset.
            if (this.AcfSyncDomain is AcfSyncDomain domain && domain.SomeParticipantsSynchronized)
            {
                // Set SendClockAlignment to local
                SetSendClockAlignmentToLocal();
            }
        }

        /// <summary>
        /// Set SendClockAlignment to local
        /// </summary>
        private void SetSendClockAlignmentToLocal()
        {
            // "Local" is expressed by the interface's own position number. The mode attribute
            // holds the position number of the interface whose send clock is followed (see
            // SetDecentralSendlockAlignmentOfCurrentInterface). An unreadable position gives 0.
            int pn = ConfigObject.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), 0);
            // This write raises PnIrtSendClockSynchronizationMode on this object, so
            // OnIrtSendClockSynchronizationModeChanged runs next.
            ConfigObject.AttributeAccess.SetAnyAttribute("PnIrtSendClockSynchronizationMode", pn);
        }

        /// <summary>
        /// Consistency checks for PN-template
        /// </summary>
        /// <param name="methodData">The method data</param>
        private void MethodCheckConsistency(IMethodData methodData)
        {
            if (methodData == null)
            {
                throw new ArgumentNullException(nameof(methodData));
            }

            // Get and check for SendClockAlignmentPeriphery
            ISendClockAlignmentPeriphery periphery = SendClockAlignmentPeripheryFactory.CreateSendClockAlignmentPeriphery(ConfigObject);
            // With no periphery there is nothing to check, and no error is logged.
            if (periphery == null)
            {
                return;
            }

            // Each check below runs independently, so one pass can log several errors for the same
            // interface.
            var alignmentCheck = new SendClockAlignmentChecker(periphery);

            // Get the location
            string sectionName = GetSectionName();

            // Check for valid alignedSendclock
            if (!alignmentCheck.CheckAlignedSendClockIsValid())
            {
                // Log error
                var locationNav = GeneralUtilities.GetLocationNavigator(ConfigObject, "LogicalNet", sectionName, c_PnIoSendClockFactor);
                // Points at the send clock factor field in the IO communication section.
                LogErrorOnModule(methodData, "CC_ERROR_ALIGNED_SEND_CLOCK_NOT_VALID", locationNav, c_PnIoSendClockFactor, null, new[] { CurrentInterfaceName });
            }

            // Check if a configured alignment-circle is a valid sync-ring-circle
            if (!alignmentCheck.CheckCircularConfiguration())
            {
                // Log error
                var locationNav = GeneralUtilities.GetLocationNavigator(this.ConfigObject, "LogicalNet", sectionName, "PnIrtSendClockSynchronizationMode");
                LogErrorOnModule(methodData, "CC_ERROR_CIRCULAR_ALIGNMENT_NOT_VALID", locationNav, "PnIrtSendClockSynchronizationMode", null, new[] { CurrentInterfaceName });
            }
            else
            {
                if (!alignmentCheck.CheckChainCouplingConfiguration())
                {
                    // Log error
                    var locationNav = GeneralUtilities.GetLocationNavigator(this.ConfigObject, "LogicalNet", sectionName, c_PnIoSendClockFactor);
                    // The parent's name is the second message parameter, after the interface name.
                    var stationManagerName = this.ConfigObject.GetParent().GetName();
                    LogErrorOnModule(methodData, "CC_ERROR_CHAIN_COUPLING", locationNav, c_PnIoSendClockFactor, null, new[] { CurrentInterfaceName , stationManagerName});
                }

                if (alignmentCheck.AreCircledPeripheriesFoundInConfiguration())
                {
                    // Log error
                    var locationNav = GeneralUtilities.GetLocationNavigator(this.ConfigObject, "LogicalNet", sectionName, "PnIrtSendClockSynchronizationMode");
                    // Passes ConfigObject explicitly with empty detail info; the message parameter
                    // is the object name, not CurrentInterfaceName.
                    LogErrorOnModule(methodData, "CC_ERROR_CIRCULAR_SYNCHRONIZATION_NOT_VALID", locationNav, string.Empty, this.ConfigObject, new[] { this.ConfigObject.GetName() });
                }
            }

            // Check if the allign alignment leader IO-System is automatically a sync master (only for leading IO-System)
            if (!alignmentCheck.CheckLeadingPeripherySynchronizationMode(out ISendClockAlignmentPeriphery leadingPeriphery))
            {
                // Get location
                IConfigBase leadingIoSystem = GetInterfaceSubmoduleByCoreId(leadingPeriphery.ObjectId).GetConfigObject();

                // The synchronization section sits under a different menu depending on whether the
                // leading interface has PDEV enabled.
                string sectionPath;
                // Determine the correct section
                var deviceAttributeUtility = new IDeviceAttributeUtility();
                if (deviceAttributeUtility.IsPdevEnabled(leadingIoSystem.CoreObject))
                {
                    sectionPath = string.Format(CultureInfo.InvariantCulture,
                                                "{0}.{1}.{2}",
                                                "PNOperatingModeMenu",
                                                "sec_RealtimeSettingsHeader",
                                                "sec_SynchronizationHeader");
                }
                else
                {
                    sectionPath = string.Format(CultureInfo.InvariantCulture,
                                                "{0}.{1}.{2}",
                                                "ParameterAdvancedOptionsMenu",
                                                "sec_RealtimeSettingsHeader",
                                                "sec_SynchronizationHeader");
                }

                // Log error
                var locationNav = GeneralUtilities.GetLocationNavigator(leadingIoSystem, "LogicalNet", sectionPath, "PnIrtSyncRole");
                // The navigator opens the leading interface at PnIrtSyncRole, the setting to
                // change.
                LogErrorOnModule(methodData, "CC_ERROR_ALIGNMENT_LEADING_NOT_SYNC", locationNav, string.Empty, leadingIoSystem, new[] { leadingIoSystem.GetName() });
            }

            // Check if the Iosystem is missing
            if (alignmentCheck.CheckIfAlignedIOSystemMissing())
            {
                // Log error
                var locationNav = GeneralUtilities.GetLocationNavigator(this.ConfigObject, "LogicalNet");
                // No section path, so the navigator opens only the logical network view of this
                // interface.
                LogErrorOnModule(methodData, "CC_MISSING_ALIGNED_IOSYSTEM", locationNav, string.Empty, this.ConfigObject, new[] { this.ConfigObject.GetName() });
            }

            // Check if the configured alignment-leading Peripheries are set to synchronization mastership
            if (!alignmentCheck.CheckIfPeripheryIsAlignedAndSyncMaster())
            {
                // Get the section parameter of the synchronizat on
                string sectionPath = string.Format(CultureInfo.InvariantCulture,
                                                   "{0}.{1}",
                                                   "ParameterAdvancedOptionsMenu",
                                                   "sec_RealtimeSettingsHeader");
                // Log error
                var locationNav = GeneralUtilities.GetLocationNavigator(this.ConfigObject, "LogicalNet", sectionPath, "PnIrtSendClockSynchronizationMode");
                // Errors from several aligned peripheries all land on this interface with its name
                // as the parameter.
                LogErrorOnModule(methodData, "CC_ERROR_ALIGNED_PERIPHERY_NOT_SYNC_MASTER", locationNav, string.Empty, null, new[] { CurrentInterfaceName });
            }

            // If the periphery has a leading aligner, check if it is actually configured as a secondary synchronization master, not allowed when it is aligned.
            var alignmentLeader = periphery.AlignmentLeader;
            // A secondary sync master is reported only when this interface follows an alignment
            // leader.
            if (alignmentLeader != null)
            {
                // Null when the sync domain is missing, is not the concrete AcfSyncDomain, or has
                // no secondary master.
                Siemens.Automation.ObjectFrame.ICoreObject secondaryMaster = ((AcfSyncDomain as AcfSyncDomain)?.SecondarySyncMaster?.CoreObject);
                if (secondaryMaster != null)
                {
                    // Get the section parameter of the synchronization
                    string sectionPath = string.Format(CultureInfo.InvariantCulture,
                                                    "{0}.{1}.{2}",
                                                    "AdvancedOptions",
                                                    "sec_RealtimeSettingsHeader",
                                                    "sec_SynchronizationHeader");
                    // Log error
                    var locationNav = GeneralUtilities.GetLocationNavigator(secondaryMaster, "LogicalNet", sectionPath, "PnIrtSendClockSynchronizationMode");
                    // Logged on the secondary master's config object, so the message appears there
                    // and not on this interface.
                    LogErrorOnModule(methodData, "CC_ERROR_SECONDARY_MASTER_NOT_ALLOWED", locationNav, string.Empty, secondaryMaster.GetConfigObject(), new[] { secondaryMaster.GetName() });
                }
            }
        }


        /// <summary>
        /// prepares for the upload of the aligned interfaces by storing the relevant addresses
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The event args.</param>
        protected void FinalizeInit(object sender, ActionInitEventArgs args)
        {
            // The restore step is registered only while an upload archive is open. Normal loads
            // never run FinalizeUpload.
            if ((this.ConfigObject.HwcnBasicsFacade.EngineeringSystemState & EngineeringSystemState.HWasmUploadArchiveOpen) != 0)
            {
                // Step 9000 runs late in the init action. With no args, nothing is registered.
                args?.ActionManager.RegisterForStep(9000, FinalizeUpload);
            }

        }

        /// <summary>
        /// finalizes the upload of the aligned interfaces by restoring their alignment state from before
        /// </summary>
        /// <param name="step">The action step whose actions shall be executed.</param>
        /// <param name="data">The data whose changes shall be the leading force. Aktually the IO-System</param>
        private void FinalizeUpload(int step, IActionData data)
        {
            SetDecentralSendlockAlignmentOfCurrentInterface(data);
        }

        /// <summary>
        /// Aligns the send clock of the interface to the one before the upload, if it was there before.
        /// </summary>
        /// <param name="data">The data.</param>
        private void SetDecentralSendlockAlignmentOfCurrentInterface(IActionData data)
        {
            // Each entry pairs an IO system address with a second address. The second is matched
            // against the IO system address of each interface in this station (see
            // GetControllerInterface). A value of another type makes the cast throw.
            List<(uint IoSystemLADDR, uint ControllerInterfaceLADDR)> oldAlignedInterfaces = (List<(uint IoSystemLADDR, uint ControllerInterfaceLADDR)>)data.CustomArguments["DecentralLeadingIOSystemLADDR"];
            var currentIoSystem = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(this.ConfigObject);

            // A null or empty list, or an interface without an IO system, leaves the current
            // alignment as it is.
            if (oldAlignedInterfaces == null || oldAlignedInterfaces.Count == 0 || currentIoSystem == null)
            {
                return;
            }

            uint currentIoSubystemLAddr = currentIoSystem.GetLAddress();

            // Every matching entry writes the attribute, so with several matches the last one
            // found wins.
            foreach (var oldAlinedInterface in oldAlignedInterfaces)
            {
                if (oldAlinedInterface.IoSystemLADDR == currentIoSubystemLAddr)
                {
                    ICoreObject interfaceSubmoduleCoreObj = GetControllerInterface(oldAlinedInterface.ControllerInterfaceLADDR);

                    if (interfaceSubmoduleCoreObj != null)
                    {
                        // Writing the leader's position number re-aligns this interface to that
                        // leader, as it was before the upload.
                        this.ConfigObject.AttributeAccess.SetAnyAttribute("PnIrtSendClockSynchronizationMode", 
                                                                          AttributeUtilities.GetPositionNumber(interfaceSubmoduleCoreObj));
                    }
                }
            }
        }

        /// <summary>
        /// Gets the controller interface.
        /// </summary>
        /// <param name="iOSystemLADDR">The i o system laddr.</param>
        /// <returns>The interface to the LADDR passed</returns>
        private ICoreObject GetControllerInterface(uint iOSystemLADDR)
        {
            // 0 is treated as no address, so no interface is returned.
            if (iOSystemLADDR == 0)
            {
                return null;
            }

            // Only interfaces of this interface's parent are searched; an address on another
            // station yields null.
            var station = this.ConfigObject.CoreObject.GetParent();
            var submodules = NavigationUtilities.GetInterfaceSubmodules(station);

            foreach (var submodule in submodules)
            {
                var coreObject = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(submodule);

                if (coreObject != null)
                {
                    var ioSystemLAddr = coreObject.GetConfigObject().GetLAddress();

                    // Returns the first interface whose IO system address matches; later
                    // interfaces with the same address are ignored.
                    if (ioSystemLAddr == iOSystemLADDR)
                    {
                        return submodule;
                    }
                }
            }

            return null;
        }


        #endregion Actions

        /// <summary>
        /// Gets the interface submodule by core identifier.
        /// </summary>
        /// <param name="coreObjectId">The core object identifier.</param>
        /// <returns>The config object</returns>
        private ICoreObject GetInterfaceSubmoduleByCoreId(ObjectId coreObjectId)
        {
            // A detached interface has no parent to search, so null is returned.
            ICoreObject parent = this.ConfigObject.CoreObject.GetParent();
            if (parent == null)
            {
                return null;
            }

            foreach (ICoreObject submodule in NavigationUtilities.GetInterfaceSubmodules(parent))
            {
                if (submodule.Id == coreObjectId)
                {
                    return submodule;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the name of the section header.
        /// </summary>
        /// <returns>The section name</returns>
        private static string GetSectionName()
        {
            // Yields
            // "ParameterAdvancedOptionsMenu.sec_RealtimeSettingsHeader.sec_IoCommunicationHeader".
            return string.Format(CultureInfo.InvariantCulture,
                                 "{0}.{1}.{2}",
                                 "ParameterAdvancedOptionsMenu",
                                 "sec_RealtimeSettingsHeader",
                                 "sec_IoCommunicationHeader");
        }

        /// <summary>
        /// Logs an error on the <paramref name="submodule"></paramref>
        /// </summary>
        /// <param name="methodData">The method data</param>
        /// <param name="errorMessageID">The ID of the message</param>
        /// <param name="locationNavigator">The location navigator</param>
        /// <param name="detailInfo">The detail info</param>
        /// <param name="submodule">The config object</param>
        /// <param name="params">The params for the error message</param>
        private void LogErrorOnModule(IMethodData methodData, string errorMessageID, ILocationNavigator locationNavigator, string detailInfo, IConfigBase submodule = null, params string[] @params)
        {
            // Throws InvalidCastException when called with method data that is not
            // consistency-check data.
            ICheckConsistencyMethodData csdata = (ICheckConsistencyMethodData)methodData;
            // The return code is always set on this interface, even when the message is logged on
            // another object.
            csdata.SetReturnCode(this.ConfigObject, ActionReturnCode.Error);

            // With no target given, the message is logged on this interface.
            if (submodule == null)
            {
                submodule = this.ConfigObject;
            }
            csdata.Log(submodule, "PnFunctionsInterfaceSubmodulesFeedback", errorMessageID, new MessageCellParameters(locationNavigator, @params), detailInfo);
        }
    }
}
