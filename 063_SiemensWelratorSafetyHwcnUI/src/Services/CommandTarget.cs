using System;
using Siemens.Automation.Basics;

using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Synchronizer;

using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.FHwcn;
using Siemens.Welrator.HwConfiguration.FHwcn.FAAoverGsdml;
using Siemens.Welrator.HwConfiguration.FHwcn.Utilities;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Dlc;

using Subtype = Siemens.Welrator.HwConfiguration.Basics.Utilities.Subtype;
using System.Linq;



namespace Siemens.Welrator.Safety.Hwcn.UI.Services
{
    /// <summary>
    /// This class represents the command target to handle Failsafe commands.
    /// </summary>
    public sealed class CommandTarget : ICommandTarget, IDlc
    {
        #region Fields
        private IHwcnBasicsFacade m_HwcnBasicsFacade;
        /// <summary>
        /// The actual WorkingContext
        /// </summary>
        private IWorkingContext m_WorkingContext;

        /// <summary>
        /// PreDetach of IDlc was called?
        /// </summary>
        private bool m_PreDetachCalled;

        /// <summary>
        /// Detach of IDlc was called?
        /// </summary>
        private bool m_DetachCalled;
        #endregion

        #region Properties

        /// <summary>
        /// <see cref="Automation.Basics.IDlc.CanUnload"/>
        /// </summary>
        PreDetachResults IDlc.CanUnload
        {
            get
            {
                // Never blocks unloading.
                return PreDetachResults.OK;
            }
        }

        /// <summary>
        /// returns the ModelClassName of this class
        /// </summary>
        public string ClassName
        {
            get
            {
                return GetType().FullName;
            }
        }

        /// <summary>
        /// <see cref="Automation.Basics.IDlc.WorkingContext"/>
        /// </summary>
        IWorkingContext IDlc.WorkingContext
        {
            get
            {
                // Throws once PreDetach or Detach has run, so the context is never handed out
                // after detach has started.
                CheckForDetach();
                return m_WorkingContext;
            }
        }

        IHwcnBasicsFacade HwcnBasicsFacade
        {
            get
            {
                if (m_HwcnBasicsFacade == null)
                {
                    // Loaded on first use and then cached. This reads m_WorkingContext directly,
                    // so calling it after Detach fails on the null context.
                    m_HwcnBasicsFacade = m_WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as IHwcnBasicsFacade;
                    System.Diagnostics.Debug.Assert(m_HwcnBasicsFacade != null, "m_HwcnBasicsFacade is null.");
                }
                return m_HwcnBasicsFacade;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Private constructor, instances are created through Clone.
        /// </summary>
        private CommandTarget()
        {
            // do nothing
        }
        #endregion

        #region IDlc member

        /// <summary>
        /// <see cref="Automation.Basics.IDlc.Attach"/>
        /// </summary>
		bool IDlc.Attach(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            m_WorkingContext = workingContext;
            
            return true;
        }

        /// <summary>
        /// <see cref="Automation.Basics.IDlc.PostAttach"/>
        /// </summary>
        void IDlc.PostAttach()
        {
        }

        /// <summary>
        /// <see cref="Automation.Basics.IDlc.PreDetach"/>
        /// </summary>
        void IDlc.PreDetach()
        {
            m_PreDetachCalled = true;
        }

        /// <summary>
        /// <see cref="Automation.Basics.IDlc.Detach"/>
        /// </summary>
        void IDlc.Detach()
        {
            m_DetachCalled = true;
            m_WorkingContext = null;
        }

        /// <summary>
        /// <see cref="Automation.Basics.IDlc.Clone"/>
        /// </summary>
        IDlc IDlc.Clone(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            // Clone the instance
            var newInstance = new CommandTarget();

            // Every usable instance comes from Clone, which attaches the context immediately. A
            // new instance therefore always has a working context.
            var result = ((IDlc)newInstance).Attach(workingContext);
            if (!result)
            {
                throw new DlcManagerException(this.ClassName + ".Attach method failed");
            }

            return newInstance;
        }
        #endregion

        #region ICommandTarget member

        /// <summary>
        /// Execute method of this command target.
        /// </summary>
        /// <param name="command"><see cref="ICommand"/> to be executed.</param>
        /// <returns>Result of performing the command.</returns>
        CommandResult ICommandTarget.Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // Any command ID other than the assign command returns CommandNotSupported.
            var result = new CommandResult(CommandReturnCodes.CommandNotSupported);

            switch (command.CommandID)
            {
                case "Safety.Hwcn.PnioAssignFAddress":
                {
                    if (command.CommandObjects != null)
                    {
                        var count = command.CommandObjects.Count;
                    }

                    // Successful overwrites whatever AssignFAddress returned, so InternalError is
                    // never reported to the caller.
                    result = AssignFAddress(command);
                    result.ReturnCode = CommandReturnCodes.Successful;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// This method returns the <see cref="TargetUndoBehavior"/> for this command.
        /// </summary>
        /// <returns><see cref="TargetUndoBehavior"/> for this command.</returns>
        TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.Undoable;
        }

        /// <summary>
        /// This method checks whether the given target is responsible for the given command. 
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns> true if the target can handle the command, false otherwise</returns>
        bool ICommandTarget.IsResponsible(ICommand command)
        {
            // just return true if we can handle the commands
            ICoreObject earlyProfinetDevice;

            if (!TryValidateCommand(command, out earlyProfinetDevice))
            {
                return false;
            }

            // A non-GSD device is accepted as soon as the command validates. A GSD or GSDML device
            // additionally requires a Siemens vendor and an active FAA-over-GSDML setting.
            if(!IsGsdml(earlyProfinetDevice))
            {
                return true;
            }

            return IsSiemensManufacturer(earlyProfinetDevice) && TryGetAndResolveGsdmlFaaSetting();
        }

        /// <summary>
        /// This is a generic method to enable or disable user actions.
        /// </summary>
        /// <param name="command">The command to handle.</param>
        /// <param name="updateUi">The update context.</param>
        /// <returns>Returns True if available.</returns>
        bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            ICoreObject earlyProfinetDevice;

            if (!TryValidateCommand(command, out earlyProfinetDevice))
            {
                return false;
            }

            // The command starts disabled, so it stays disabled when the no-DIL service cannot be
            // loaded.
            updateUi.Enabled = false;

            var itemColl = HwcnBasicsFacade.CreateConfigObjectCollection();
            foreach (var obj in command.CommandObjects)
            {
                // A command object that is not an ICoreObject yields null here and is still passed
                // to GetConfigObject.
                var coreObject = GetCoreObjectFromCommandObject(obj);

                var modelConfigObject = HwcnBasicsFacade.GetConfigObject(coreObject);
                itemColl.Add(modelConfigObject);
            }
            

            var noDilService = m_WorkingContext.DlcManager.Load("Siemens.Welrator.Safety.Hwcn.BusinessLogic.Dlc.FailsafeNoDilService") 
                as IFailsafeNoDilService;
            if (noDilService != null)
            {
                updateUi.Enabled = noDilService.QueryFailsafeModulesPlugged(itemColl);
            }

            // For GSD or GSDML devices, this result replaces the plugged-module check above
            // instead of being combined with it.
            if (IsGsdml(earlyProfinetDevice))
            {
                updateUi.Enabled = IsSiemensManufacturer(earlyProfinetDevice) && TryGetAndResolveGsdmlFaaSetting();
            }

            return updateUi.Enabled;
        }

        /// <summary>
        /// This method returns the create macro for this command.
        /// </summary>
        /// <returns>The create macro for this command.</returns>
        string ICommandTarget.CreateMacro(ICommand command)
        {
            return null;
        }

        /// <summary>
        /// Retrieves the description information for the given <see cref="ICommand"/>.
        /// </summary>
        /// <param name="command">The command for which the description will be obtained by this method.</param>
        /// <param name="simpleDescription">The simple description for the given command. If this method returns successfully, simpleDescription points to the desired description, otherwise the description is set to <code>null</code>.</param>
        /// <param name="detailedDescription">The detailed description for the given command. If this method returns successfully, detailedDescription points to the desired description, otherwise the description is set to <code>null</code>.</param>
        /// <param name="tooltipText">The tooltip text of the given command. If this method returns successfully, tooltipText points to the desired text, otherwise it is set to <code>null</code>.</param>
        void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription,
                                           out MultiLanguageString tooltipText)
        {
            simpleDescription = "Assign F Address";
            // All three descriptions share one fixed English string.
            detailedDescription = tooltipText = simpleDescription;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Method to check whether the IDlc technology object was already detached.
        /// </summary>
		private void CheckForDetach()
        {
            // PreDetach alone is enough to block access, even before Detach clears the context.
            if (m_DetachCalled || m_PreDetachCalled)
            {
                throw new ObjectDisposedException(this.ClassName, "PreDetach or Detach already called");
            }
        }

        /// <summary>
        /// This method performs the <c>AssignFAddress</c> command.
        /// </summary>
        /// <param name="cmd">The command for which the <c>AssignFAddress</c> should be performed.</param>
        /// <remarks>If several targets can handle the given command, they may be already partly processed when this method is called.
        /// Therefore this method should not check whether the command can be performed.</remarks>
        /// <returns>Result of performing the command.</returns>
        private CommandResult AssignFAddress(ICommand cmd)
        {
            var dlcManager = m_WorkingContext.DlcManager;
            var synchronizer = dlcManager.Load("Siemens.Automation.Basics.Synchronizer.ThreadSynchronizer") as ISynchronizer;
            var windowManager = dlcManager.Load("Siemens.Automation.FrameApplication.WindowManager") as IWindowManager;

            var serviceFactory = new ServiceFactory(m_WorkingContext);
            
            // Without both the synchronizer and the window manager, no dialog is shown and
            // InternalError is returned.
            if (windowManager != null && synchronizer != null)
            {
                var configObjects = HwcnBasicsFacade.CreateConfigObjectCollection();

                var selectedObjects = cmd.CommandObjects;
                foreach (var obj in selectedObjects)
                {
                    var coreObject = GetCoreObjectFromCommandObject(obj);

                    var modelConfigObject = HwcnBasicsFacade.GetConfigObject(coreObject);
                    configObjects.Add(modelConfigObject);
                }

                // The same job ID is given to the dialog and to the synchronizer's ShowDialog.
                var jobId = synchronizer.CreateJobId();

                // The dialog is disposed as soon as ShowDialog returns.
                using (var dialog = new UserControls.AssignFAddressDialogWindow(configObjects, serviceFactory, jobId))
                {
                    var legacyWindow = windowManager.ApplicationFrameWindow;
                    synchronizer.ShowDialog(jobId, dialog, legacyWindow);
                }

                return new CommandResult(CommandReturnCodes.Successful);
            }
            return new CommandResult(CommandReturnCodes.InternalError);
        }

        /// <summary>
        /// Returns the object itself when it is an ICoreObject, and null for anything else,
        /// including null.
        /// </summary>
        public static ICoreObject GetCoreObjectFromCommandObject(object commandObject)
        {
            try
            {
                if (commandObject is ICoreObject)
                {
                    return ((ICoreObject)commandObject);
                }
            }
            catch (Exception)
            {
                throw;
            }

            return null;

        }
        /// <summary>
        /// Tries to get a Core Object from Command Target DomainContext.
        /// </summary>
        /// <param name="commandObject">Command Object to get a parent CoreObject.</param>
        /// <returns>ICoreObject derived from command target domain context</returns>
        private static ICoreObject GetCoreObjectFromDomainContext(object commandObject)
        {
            ICoreObject coreObj = null;

            var domainContext = commandObject as IDomainContext;
            if (domainContext != null)
            {
                var modelRep = domainContext.ModelRepresentation;
                if (modelRep == null)
                {
                    // Without a model representation, the model parent is used instead, but a
                    // project there yields null rather than the project object.
                    modelRep = domainContext.ModelParent;

                    coreObj = modelRep as ICoreObject;
                    if (coreObj != null && IsProject(coreObj))
                    {
                        coreObj = null;
                    }
                }
                else
                {
                    coreObj = modelRep as ICoreObject;
                    if (coreObj == null)
                    {
                        // A representation that is not a core object is searched recursively, on
                        // the assumption that it is itself a domain context. Otherwise the result
                        // is null.
                        coreObj = GetCoreObjectFromDomainContext(modelRep);
                    }
                }
            }

            return coreObj;
        }

        /// <summary>
        /// Checks whether IF_CoreObject is project or not.
        /// </summary>
        /// <param name="coreObj">Core Object.</param>
        /// <returns>True if IF_CoreObject represents a project.</returns>
        private static bool IsProject(ICoreObject coreObj)
        {
            return ((coreObj != null) && (coreObj.IsTypeOf(typeof(ProjectData)) ||
                coreObj.IsTypeOf(typeof(OnlineProjectData))));
        }



        private bool IsGsdml(ICoreObject device)
        {
            // Both GSD and GSDML subtypes count as GSD-based here.
            return Subtype.IsGSD(device.GetConfigObject()) || Subtype.IsGSDML(device.GetConfigObject());
        }

        private bool IsSiemensManufacturer(ICoreObject device)
        {
            string vendorName;
            // The result of TryGetAttribute is ignored. If the attribute is missing and vendorName
            // stays null, the Equals call throws.
            device.GetResolver().Get<IFAttributeUtilities>().TryGetAttribute(device.GetConfigObject(), "VendorName", out vendorName);
            return vendorName.Equals("Siemens", StringComparison.InvariantCultureIgnoreCase);
        }


        internal bool TryValidateCommand(ICommand command, out ICoreObject device)
        {
            if(command == null)
            {
                device = null;
                return false;
            }

            // we want the first core object of the selection
            device = command.CommandObjects.OfType<ICoreObject>().FirstOrDefault();

            // The device is checked first, but it is still returned even when the command ID does
            // not match.
            return device != null && command.CommandID.Equals("Safety.Hwcn.PnioAssignFAddress");
        }

        private bool TryGetAndResolveGsdmlFaaSetting()
        {
            IFAAoverGsdml faaBeh;
            m_WorkingContext.DlcResolver.TryGet<IFAAoverGsdml>(out faaBeh);

            // If the FAA-over-GSDML behaviour is not registered, it counts as inactive.
            if (faaBeh == null) return false;

            return faaBeh.TryCheckIsActive();
        }
        #endregion
    }
}
