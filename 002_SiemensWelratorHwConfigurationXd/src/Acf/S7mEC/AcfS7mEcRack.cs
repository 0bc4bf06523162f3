/*
 * Reacts to elements being linked into an S7mEC rack and to copies of that rack. When a CPU whose
 * subtype has the WinLC flag is linked into the rack outside of undo, it is exchanged for the
 * config object type named in its S7mECConfigObjectType attribute. After a successful exchange,
 * the rack element at position 100 is passed with the new CPU to CopyIeInterfaceParameter and then
 * deleted. On copy, a step registered at 5000 first carries the pasted name over to the new
 * parent, then clears bits of BrowsingParameters on pasted objects in slot 100 and up.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.S7mEC
{
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;

    using Siemens.Automation.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Acf;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Basics.Diagnostics;
    using Siemens.Welrator.HwConfiguration.Basics.Meta;

    /// <summary>
    /// ACF for CR_0.0.
    /// </summary>
    [Acf("AcfS7mECRack", 11, 0, 0, 0)]
    internal class AcfS7mECRack : AcfS7mECBase
    {
        /// <summary>
        /// Main ACF constructor. Link this ACF to its ACF info class.
        /// </summary>
        /// <param name="acfInfo">Needed parameter for AcfBase constructor.</param>
        public AcfS7mECRack(IAcfInfo acfInfo) : base(acfInfo)
        {
        }

        /// <summary>
        /// Initialize this ACF.
        /// </summary>
        /// <param name="acfManager">ACF module interaction point</param>
        public override void InitAcf(IAcfManager acfManager)
        {
            // FxCop: check parameters
            if (acfManager == null)
            {
                // A null manager returns before base.InitAcf, so nothing is set up.
                return;
            }

            base.InitAcf(acfManager);
            // LinkCreated uses a static handler; delegates to the same static method compare
            // equal, so the new delegate in CloseActions removes it.
            InitActions(acfManager);
            acfManager.ConfigObject.BaseActions.CopyInit += new ActionInitEventHandler(this.OnCopyInit);
        }

        /// <summary>
        /// Prepare for ACF removal, remove methods, attribute handlers, actions, events or other things that were added in InitAcf.
        /// </summary>
        /// <param name="acfManager">ACF module interaction point</param>
        public override void PrepareRemove(IAcfManager acfManager)
        {
            // FxCop: check parameters
            if (acfManager == null)
            {
                // Mirrors InitAcf: a null manager returns before base.PrepareRemove.
                return;
            }

            base.PrepareRemove(acfManager);
            CloseActions(acfManager);
            acfManager.ConfigObject.BaseActions.CopyInit -= new ActionInitEventHandler(this.OnCopyInit);
        }

        /// <summary>
        /// Called on TIA paste 'create entry' or copy or drag and drop.
        /// </summary>
        protected virtual void OnCopyInit(object sender, ActionInitEventArgs args)
        {
            // CopyMain runs for the copy action at step 5000.
            args.ActionManager.RegisterForStep(5000, this.CopyMain);
        }

        protected virtual void CopyMain(int sequenceNumber, IActionData data)
        {
            // The name is set first, then BrowsingParameters; both read the same paste data
            // independently.
            InitializeDeviceName(data);
            CorrectOnBoardCPParameters(data);
        }

        /// <summary>
        /// During copy&amp;paste, the name passed with the first pasted item is applied to the new parent,
        /// also to its core object if the name had to be modified.
        /// </summary>
        protected void InitializeDeviceName(IActionData data)
        {
            if (data == null)
            {
                return;
            }

            var pasteData = data as IPasteActionData;
            if (pasteData == null)
            {
                return;
            }

            var cpu = pasteData.CurrentObject;
            if (cpu == null)
            {
                return;
            }

            var state = cpu.ConfigObject.HwcnBasicsFacade.EngineeringSystemState;
            // Skipped while a project is loading; it needs both a first item and a new parent to
            // carry the name across.
            if (!state.HasFlag(Basics.Basics.EngineeringSystemStates.ProjectLoad) && (pasteData.FirstItem != null) && (pasteData.NewParent != null))
            {
                // A missing or non-string Name argument leaves the new parent's name as it is.
                var originalName = pasteData.FirstItem.CustomArguments["Name"] as string;
                // The core object name is written only when the attribute write reports
                // ConfigObjectNameModified; any other code, success included, stops here.
                if ((originalName != null) && (pasteData.NewParent.AttributeAccess.SetAnyAttribute("Name", originalName).Code == AttributeAccessCode.AccessCode.ConfigObjectNameModified))
                {
                    ((Siemens.Automation.ObjectFrame.ICoreAttributes)pasteData.NewParent.CoreObject.GetAttributeSet(typeof(Siemens.Automation.ObjectFrame.ICoreAttributes))).Name = originalName;
                }
            }
        }

        protected void CorrectOnBoardCPParameters(IActionData data)
        {
            if (data == null)
            {
                return;
            }

            if (!(data is IPasteActionData pasteData))
            {
                return;
            }

            // Without a first item or a new parent, no pasted object is touched.
            if ((pasteData.FirstItem != null) && (pasteData.NewParent != null))
            {
                foreach (Siemens.Automation.ObjectFrame.ICoreObject theObject in pasteData.ActionObjects)
                {
                    var configObject = data.CurrentObject.HwcnBasicsFacade.GetConfigObject(theObject);
                    if (!configObject.IsReadOnly())
                    {
                        // A missing PositionNumber reads as 0, so such objects are skipped; only
                        // slots 100 and up are changed.
                        var slot = configObject.AttributeAccess.GetAnyAttribute("PositionNumber", new AttributeAccessCode(), 0);
                        if (slot >= 100)
                        {
                            var param = configObject.AttributeAccess.GetAnyAttribute("BrowsingParameters", new AttributeAccessCode(), 0L);

                            // The mask clears the top byte and bit 4 and keeps the rest, e.g.
                            // 0xFF00000000000013 becomes 0x0000000000000003. A missing
                            // BrowsingParameters reads as 0 and stays 0.
                            configObject.AttributeAccess.SetAnyAttribute("BrowsingParameters", param & 0x00FFFFFFFFFFFFEFL);
                        }
                    }
                }
            }
        }

        private static void CloseActions(IAcfManager acfManager)
        {
            acfManager.Events.LinkCreated -= new Siemens.Welrator.HwConfiguration.Basics.Basics.ConfigObjectEventHandler(OnLinkCreated);
        }

        /// <summary>
        /// pluggedCp1616Module is the old rack element from position 100 in ExchangeCpu; nothing
        /// happens if it is null or if the CPU has no element at position 1.
        /// </summary>
        private static void CopyEthernetInterfaceParameter(IConfigBase cpu, IConfigBase pluggedCp1616Module)
        {
            if (pluggedCp1616Module != null)
            {
                var ethernetInterface = cpu.GetElementByPositionNumber(1);
                if (ethernetInterface != null)
                {
                    CopyIeInterfaceParameter(pluggedCp1616Module, ethernetInterface.ConfigObject);
                    // The module is made deletable, then removed in its own delete action with the
                    // default feedback context.
                    pluggedCp1616Module.AttributeAccess.SetAnyAttribute("IsUndeletable", false);
                    var deleteActionManager = pluggedCp1616Module.HwcnBasicsFacade.CreateDeleteActionManager();
                    var actionData = pluggedCp1616Module.HwcnBasicsFacade.CreateActionData();
                    actionData.Init(pluggedCp1616Module.HwcnBasicsFacade.FeedbackService.DefaultContext);
                    actionData.AddObject(pluggedCp1616Module.CoreObject);
                    deleteActionManager.Execute(actionData);
                }
            }
        }

        private static void ExchangeCpu(IConfigBase rack, IConfigBase cpu)
        {
            var actionManager = cpu.HwcnBasicsFacade.CreateExchangeActionManager();
            var exchangeActionData = cpu.HwcnBasicsFacade.CreateExchangeActionData();
            // An empty or missing S7mECConfigObjectType ends in the exception of the outer else.
            var typeOfReplacementObject = cpu.AttributeAccess.GetAnyAttribute(
                "S7mECConfigObjectType",
                new AttributeAccessCode(),
                string.Empty);
            if (!string.IsNullOrEmpty(typeOfReplacementObject))
            {
                IConfigBase rackCpu = null;
                // The first element at position 100 is kept, and the collection is disposed after
                // the search. rackCpu stays null if there is none, and then no parameters are
                // copied.
                using (var linkCollection = rack.LinkAccess.GetLinkCollection(Siemens.Welrator.HwConfiguration.Model.ConfigDeviceItemData.Elements))
                {
                    foreach (IConfigBase element in linkCollection)
                    {
                        if (element.GetPositionNumber() == 100)
                        {
                            rackCpu = element;
                            break;
                        }
                    }
                }

                // An unknown type name throws below instead of exchanging.
                var configObjectType = cpu.HwcnBasicsFacade.HwcnMetaService.GetConfigObjectTypeInfo(typeOfReplacementObject, new DlcVersion(-1, -1, -1, -1));

                if (configObjectType != null)
                {
                    exchangeActionData.Init(cpu.HwcnBasicsFacade.FeedbackService.DefaultContext);
                    var exchangeItem = exchangeActionData.AddItemToExchange(cpu, configObjectType);
                    // Only a successful exchange continues with the copy.
                    if (actionManager.Execute(exchangeActionData))
                    {
                        // exchangeItem.Target is the replacement CPU; it and the old slot-100
                        // element go to CopyEthernetInterfaceParameter.
                        CopyEthernetInterfaceParameter(exchangeItem.Target, rackCpu);
                    }
                }
                else
                {
                    throw new System.InvalidOperationException(string.Format("ConfigObjectType {0} doesn't exist", typeOfReplacementObject));
                }
            }
            else
            {
                throw new System.InvalidOperationException(string.Format("Can't read attribute S7mECConfigObjectType on {0}", cpu.ConfigObjectType));
            }
        }

        private static void InitActions(IAcfManager acfManager)
        {
            acfManager.Events.LinkCreated += new Siemens.Welrator.HwConfiguration.Basics.Basics.ConfigObjectEventHandler(OnLinkCreated);
        }

        private static void OnLinkCreated(object sender, ConfigObjectEventArgs e)
        {
            // Links recreated by undo are ignored, so the exchange is not repeated.
            if (!e.CreatedDuringUndo)
            {
                LinkCreatedEventArgs linkCreatedEventArgs = e as LinkCreatedEventArgs;
                if (linkCreatedEventArgs != null)
                {
                    // Only CPUs added through the Elements relation whose subtype has the WinLC
                    // flag are exchanged; e.ConfigObject is passed as the rack.
                    if (linkCreatedEventArgs.Relation.Id == Siemens.Welrator.HwConfiguration.Model.ConfigDeviceItemData.Elements && DeviceItemType.IsCpu(linkCreatedEventArgs.AddedObject) && Siemens.Welrator.HwConfiguration.Basics.Utilities.Subtype.Get(linkCreatedEventArgs.AddedObject).WinLC)
                    {
                        ExchangeCpu(e.ConfigObject, linkCreatedEventArgs.AddedObject);
                    }
                }
            }
        }
    }
}
