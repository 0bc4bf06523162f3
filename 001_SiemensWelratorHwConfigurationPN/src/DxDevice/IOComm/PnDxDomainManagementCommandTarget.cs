using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;


namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.IOComm
{
    /// <summary>
    /// Command target responsible for commands modifying PROFINET DX object or its environment (e.g. setting attributes). 
    /// </summary>
    public class PnDxDomainManagementCommandTarget : ICommandTarget
    {
        #region Private Methods

        /// <summary>
        /// Ensures that there is a mastersystem at one of the interface submodules including the direct data exchange.
        /// </summary>
        /// <param name="item">The ioController.</param>
        private void CreateMastersystem(IConfigObject item)
        {
            // Resolves the IO controller from the item, so sender and receiver are each checked
            // against their own controller.
            var ioController = NavigationUtilities.GetIOController(item.ConfigObject.CoreObject);
            // Creation is skipped whenever the controller already has any non-template child link,
            // so repeated calls for the same controller create at most one master system.
            using (var mastersystems = ioController.GetLinkedObjects(Model.DeviceItemData.Children, GetLinkedObjectsFlags.DoNotUseTemplateLinks))
            {
                if (mastersystems.Count == 0)
                {
                    var ioControllerConfigObject = ioController.GetConfigObject();
                    // The master system is created by calling the controller's
                    // "CreateMastersystem" method by name, so the string must match the method the
                    // controller object exposes.
                    var methodData = ioControllerConfigObject.HwcnBasicsFacade.CreateMethodData();
                    methodData.Name = "CreateMastersystem";
                    ((IConfigObject)ioControllerConfigObject).BaseActions.CallMethod(methodData);
                }
            }
        }

        /// <summary>
        /// Creates PROFINET DX object between two PROFINET DX capable devices, using command arguments.
        /// </summary>
        /// <param name="command">Command that represents creation of DX object.</param>
        private void CreateDirectDataExchange(ICommand command)
        {
            // A null command or a missing Publisher or Consumer ends here with nothing created and
            // no "newObject" argument, yet Execute still reports Executed.
            if (command != null)
            {
                IDeviceItem sender = (IDeviceItem)command.Arguments["Publisher"];
                IDeviceItem receiver = (IDeviceItem)command.Arguments["Consumer"];
                if (sender != null && receiver != null)
                {
                    CreateDirectDataExchange(command, sender, receiver);
                }
            }
        }

        /// <summary>
        /// Creates PROFINET DX object between two PROFINET DX capable devices, using supplied arguments.
        /// </summary>
        /// <param name="command">Command that represents creation of DX object.</param>
        /// <param name="sender">The sending end of the DX object.</param>
        /// <param name="receiver">The receiving end of the DX object.</param>
        private void CreateDirectDataExchange(ICommand command, IDeviceItem sender, IDeviceItem receiver)
        {
            // If the two ends cannot form a DX connection, this returns before "newObject" is
            // added, so callers must not assume the argument exists.
            if (!PnDxUtility.IsCCDXConnectionPossible(sender.ConfigObject, receiver.ConfigObject)) return;
            // The receiver item creates the DX object for both ends.
            var dx = receiver.CreateDirectDataExchange(sender, receiver, (ISubnet)command.Arguments["Subnet"], (IDeviceItem)command.Arguments["DeviceItemContext"], (IConfigBase)command.Arguments["ViewContext"]);
            // All follow-up setup needs the created object. When creation yields null, only the
            // "newObject" entry is written, and it holds null.
            if (dx != null)
            {
                // Order of setup: master systems on both controllers, then DX attributes and
                // sender/receiver flags, then the virtual modules and their link.
                this.CreateMastersystems(sender, receiver);
                this.SetAttributes(dx, sender, receiver);
                this.SetupVirtualSubmodules(dx, sender, receiver);
            }
            command.Arguments.Add("newObject", dx);
        }

        /// <summary>
        /// Sets DX-Object specific attribute values.
        /// </summary>
        private void SetAttributes(IConfigObject dx, IConfigObject sender, IConfigObject receiver)
        {
            SetDxAttributes(dx);
            PnDxUtility.SetIsSender(sender, true);
            PnDxUtility.SetIsReceiver(receiver, true);
        }

        /// <summary>
        /// Creates mastersystems on sender and receiver for the given DX object, if they do not exist.
        /// </summary>
        /// <param name="sender">Thee device for DX object sender side</param>
        /// <param name="receiver">Thee device for DX object receiver side</param>
        private void CreateMastersystems(IConfigObject sender, IConfigObject receiver)
        {
            this.CreateMastersystem(sender);
            this.CreateMastersystem(receiver);
        }

        /// <summary>
        /// Sets up two dummy IO modules for EA mode DX objects.
        /// </summary>
        /// <param name="dx">Thee DX object</param>
        /// <param name="sender">Thee device for DX object sender side</param>
        /// <param name="receiver">Thee device for DX object receiver side</param>
        private void SetupVirtualSubmodules(IConfigBase dx, IConfigBase sender, IConfigBase receiver)
        {
            IConfigBase virtualSenderSubmodule, virtualReceiverSubmodule;
            IConfigBase virtualSenderDevice = null;
            IConfigBase virtualReceiverDevice = null;
            // The sender side must be created first, because its virtual submodule is passed to
            // the receiver's call as the partner. Both sides use IoType.Input, and the true/false
            // argument tells sender from receiver.
            var senderResult = PnDxUtility.CreateVirtualModules(sender, IoType.Input, true, ref virtualSenderDevice, out virtualSenderSubmodule, null, string.Empty);
            var receiverResult = PnDxUtility.CreateVirtualModules(receiver, IoType.Input, false, ref virtualReceiverDevice, out virtualReceiverSubmodule, virtualSenderSubmodule, string.Empty);
            // Linking needs both sides. If either creation fails, no link, frame class, ACFs or
            // station numbers are set.
            if (senderResult && receiverResult)
            {
                CreateLink(dx, sender, receiver, virtualSenderSubmodule.CoreObject, virtualReceiverSubmodule.CoreObject, virtualSenderDevice.CoreObject, virtualReceiverDevice.CoreObject);
            }
        }

        /// <summary>
        /// Creates link from DX object to sending and receiving side dummy device and submodule
        /// virtual sender and receiver
        /// and their connections to the both devices
        /// connections between as peer to peer connections
        /// sets their DX specific values
        /// </summary>
        private void CreateLink(IConfigBase dx, IConfigBase sender, IConfigBase receiver,
            ICoreObject virtualSubmoduleSender, ICoreObject virtualSubmoduleReceiver,
            ICoreObject virtualDeviceSender, ICoreObject virtualDeviceReceiver)
        {
            var linked = PnDxUtility.CreateVirtualSubmoduleLink(virtualSubmoduleSender.GetConfigObject(), virtualSubmoduleReceiver.GetConfigObject());
            // Frame class, sender/receiver roles, ACFs and station numbers are applied only once
            // the two virtual submodules are linked.
            if (linked)
            {
                this.SetPnIoFrameClass(receiver, sender);
                this.SetSenderOrReceiver(dx, sender, receiver, virtualSubmoduleSender.GetConfigObject(), virtualSubmoduleReceiver.GetConfigObject());
                this.AddDeviceItemAcfs(sender, receiver);

                // Station numbers are assigned to the pair of virtual devices, not to the
                // submodules.
                PnDxUtility.SetPnStationNumber(virtualDeviceSender.GetConfigObject(), virtualDeviceReceiver.GetConfigObject());
            }
        }

        /// <summary>
        /// Sets attributes to a given DX object.
        /// </summary>
        /// <param name="dx">Thee DX object.</param>
        private void SetDxAttributes(IConfigObject dx)
        {
            // The name comes from the "DirectDataExchange" resource of the dialog controller's
            // resources. The position is the next free number under the DX object's parent.
            dx.AttributeAccess.SetAnyAttribute("Name", new MultiLanguageString("DirectDataExchange", typeof(DxTransferAreas.PnDxDetailDialogController)).ToString());
            dx.AttributeAccess.SetAnyAttribute("PositionNumber", PnDxUtility.GetNextFreePositionNumber(dx.LinkAccess.ParentObject, "dummy"));
        }

        /// <summary>
        /// Adds appropriate ACFs to sender and receiver.
        /// </summary>
        private void AddDeviceItemAcfs(IConfigBase sender, IConfigBase receiver)
        {
            PnDxUtility.LoadDxAcfs(sender);
            PnDxUtility.LoadDxAcfs(receiver);
        }

        /// <summary>
        /// Sets the frame class of IO devices (virtual sender and virtual receiver) as flag out, where one of them is abe device.
        /// </summary>
        private void SetPnIoFrameClass(IConfigBase receiver, IConfigBase sender)
        {
            PnDxUtility.SetPnIoFrameClass(receiver);
            PnDxUtility.SetPnIoFrameClass(sender);
        }

        /// <summary>
        /// sets the sender or receiver property to the sending or receiving end of the link
        /// </summary>
        private void SetSenderOrReceiver(IConfigBase dx, IConfigBase sender, IConfigBase receiver, IConfigBase virtualSubmoduleSender, IConfigBase virtualSubmoduleReceiver)
        {
            // Both virtual submodules and the DX object each get both ends registered, with true
            // for the sender and false for the receiver.
            PnDxUtility.SetSenderOrReceiver(virtualSubmoduleSender, sender, true);
            PnDxUtility.SetSenderOrReceiver(virtualSubmoduleSender, receiver, false);
            PnDxUtility.SetSenderOrReceiver(virtualSubmoduleReceiver, sender, true);
            PnDxUtility.SetSenderOrReceiver(virtualSubmoduleReceiver, receiver, false);
            PnDxUtility.SetSenderOrReceiver(dx, sender, true);
            PnDxUtility.SetSenderOrReceiver(dx, receiver, false);
        }

        /// <summary>
        /// Creates a DX object with only a sending end: no receiver, no master system and no
        /// virtual link, just the sender's virtual module, flags and ACFs.
        /// </summary>
        private void CreateSenderSideDirectDataExchange(ICommand command)
        {
            if (command != null)
            {
                var sender = (IDeviceItem)command.Arguments["Publisher"];
                var dx = CreateDDXObject(sender);
                // dx is non-null only when sender is non-null, because CreateDDXObject returns
                // null for a null sender.
                if (dx != null)
                {
                    // Uses the same name and position rules as SetDxAttributes.
                    dx.AttributeAccess.SetAnyAttribute("Name", new MultiLanguageString("DirectDataExchange", typeof(DxTransferAreas.PnDxDetailDialogController)).ToString());
                    dx.AttributeAccess.SetAnyAttribute("PositionNumber", PnDxUtility.GetNextFreePositionNumber(dx.LinkAccess.ParentObject, "dummy"));
                    IConfigLinkCollection c = null;
                    if (sender != null)
                    {
                        // The sender is attached through the "Publisher" link collection, and the
                        // using block disposes the collection after the add.
                        using (c = dx.ConfigObject.LinkAccess.GetLinkCollection("Publisher", typeof(IDeviceItem)))
                        {
                            if (c != null)
                            {
                                c.Add(sender);
                                dx.SetDPMasterModeChanging(sender);
                            }
                        }
                    }

                    PnDxUtility.SetIsSender(sender, true);

                    IConfigBase sDummyIOModule;
                    IConfigBase sDummyIODevice = null;
                    // This is the same sender-side call as in SetupVirtualSubmodules, with no
                    // partner submodule.
                    var sResult = PnDxUtility.CreateVirtualModules(sender, IoType.Input, true, ref sDummyIODevice, out sDummyIOModule, null, string.Empty);
                    if (sResult)
                    {
                        PnDxUtility.SetPnIoFrameClass(sender);
                        PnDxUtility.SetSenderOrReceiver(sDummyIOModule, sender, true);
                        PnDxUtility.LoadDxAcfs(sender);
                    }
                }

                // Added even when dx is null, so the argument may hold null.
                command.Arguments.Add("newObject", dx);
            }
        }

        /// <summary>
        /// Creates a "DirectDataExchangePN" object with a default version through a create action
        /// on the sender. Returns null for a null sender, or when the created target is not an
        /// IDirectDataExchange.
        /// </summary>
        private IDirectDataExchange CreateDDXObject(IConfigObject sender)
        {
            if (sender == null)
            {
                return null;
            }
            IDirectDataExchange newDDX = null;
            var dxName = new NameVersion("DirectDataExchangePN", new DlcVersion());
            var actionManager = sender.ConfigObject.HwcnBasicsFacade.CreateCreateActionManager();
            var actionData = sender.ConfigObject.HwcnBasicsFacade.CreateCreateActionData();
            var info = sender.ConfigObject.HwcnBasicsFacade.HwcnMetaService.GetConfigObjectTypeInfo(dxName.Name, dxName.Version);

            actionData.Init(sender.ConfigObject.HwcnBasicsFacade.FeedbackService.DefaultContext);
            actionData.AddItem(info, sender.ConfigObject);

            actionManager.Execute(actionData);

            // Exactly one item was added, so the first item is the new object.
            var actionItem = actionData.FirstItem;

            newDDX = (IDirectDataExchange)sender.ConfigObject.HwcnBasicsFacade.GetSmartConfigObject(actionItem.Target, typeof(IDirectDataExchange));
            if (newDDX == null)
            {
                return null;
            }
            return newDDX;
        }

        /// <summary>
        /// Determines whether the PROFINET DX command target is responsible for the command with the given command ID.
        /// </summary>
        /// <param name="command">Command to check.</param>
        /// <returns>True if responsible.</returns>
        public bool IsResponsible(ICommand command)
        {
            // Must list the same command IDs that Execute and GetUndoBehavior handle.
            var result = false;
            if (command != null)
            {
                switch (command.CommandID)
                {
                    case "Hwcn.CreateNewDirectDataExchange.NewObject":
                    case "Hwcn.CreateSenderSideDirectDataExchange":
                        result = true;
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Updates the command handling the PROFINET DX targets command with the given command ID.
        /// </summary>
        /// <param name="command">Command the UI is updated for.</param>
        /// <param name="updateUI">UI update.</param>
        /// <returns>True if the command UI was updated by this command target.</returns>
        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            if (updateUI == null)
            {
                throw new ArgumentNullException("updateUI");
            }

            // Always enabled for any command ID.
            updateUI.Enabled = true;

            return true;
        }

        /// <summary>
        /// Executes the given PROFINET DX command.
        /// </summary>
        /// <param name="command">Command to execute.</param>
        /// <returns>Command result with CommandReturncodes.Executed in case of success, CommandReturnCodes.NotExecuted if not.</returns>
        public CommandResult Execute(ICommand command)
        {
            // Unknown IDs keep NotExecuted. Known IDs report Executed even when nothing was
            // created, so callers should check the "newObject" argument.
            CommandResult result = new CommandResult(CommandReturnCodes.NotExecuted, null);

            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            switch (command.CommandID)
            {
                case "Hwcn.CreateNewDirectDataExchange.NewObject":
                    this.CreateDirectDataExchange(command);
                    result.ReturnCode = CommandReturnCodes.Executed;
                    break;

                case "Hwcn.CreateSenderSideDirectDataExchange":
                    this.CreateSenderSideDirectDataExchange(command);
                    result.ReturnCode = CommandReturnCodes.Executed;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Resolves the target's undo behavior for the given command.
        /// </summary>
        /// <param name="command">Command to resolve.</param>
        /// <returns>Resolved undo behavior.</returns>
        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            switch (command.CommandID)
            {
                case "Hwcn.CreateNewDirectDataExchange.NewObject":
                    return TargetUndoBehavior.Undoable;
                case "Hwcn.CreateSenderSideDirectDataExchange":
                    return TargetUndoBehavior.Undoable;
                default:
                    return TargetUndoBehavior.None;
            }
        }

        /// <summary>
        /// Generates Macro for the given command.
        /// </summary>
        /// <param name="command">Command to generate macro from.</param>
        /// <returns>Macro string. Returns null if the command is invalid.</returns>
        public string CreateMacro(ICommand command)
        {
            // No macro is generated for any command.
            return null;
        }

        /// <summary>
        /// Retrieves command descriptions for the given command.
        /// </summary>
        /// <param name="command">Command to get description for.</param>
        /// <param name="simpleDescription">Simple description of the given command.</param>
        /// <param name="detailedDescription">Detailed description of the given command.</param>
        /// <param name="tooltipText">Tool-tip text for the given command</param>
        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                simpleDescription = (MultiLanguageString)"default";
                detailedDescription = (MultiLanguageString)"default";
                tooltipText = (MultiLanguageString)"default";
            }
            else
            {
                // Only full DX creation gets a localized undo text. The sender-side command falls
                // back to "default", the same as unknown IDs.
                if (command.CommandID == "Hwcn.CreateNewDirectDataExchange.NewObject")
                {
                    simpleDescription = new MultiLanguageString("Undo_Insert_New", typeof(Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions), PnDxUtility.GetResourceString("DirectDataExchange"));
                    detailedDescription = (MultiLanguageString)"ReturnDetailedDescription";
                    tooltipText = (MultiLanguageString)"ReturnTooltipText";
                }
                else
                {
                    simpleDescription = (MultiLanguageString)"default";
                    detailedDescription = (MultiLanguageString)"default";
                    tooltipText = (MultiLanguageString)"default";
                }
            }
        }
        #endregion
    }
}
