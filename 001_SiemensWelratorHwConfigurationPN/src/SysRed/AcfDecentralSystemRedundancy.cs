/*
 * Hooks the decentral system redundancy feature into a device's ACF manager and its action
 * framework, and builds the SR info data for it. InitAcf registers generic and multicast methods,
 * the consistency check and handlers for the create, copy, move, exchange, EOM edit and finalize
 * actions; PrepareRemove undoes the same registrations. Those handlers schedule step callbacks
 * that add the PnIoForcedRedundancyLevel and UseExtendedDeviceName attributes, carry the forced
 * level across an exchange in a custom argument, and set an ES-object-only flag on redundant head
 * modules. RedundancyLevel() feeds the two SR info generators, which pack it with hold and
 * takeover times into a ParameterDatasetStruct or an SRInfoDataRecordStructForSdb2003. Router
 * setting extensions are registered and unregistered only outside a temporary context.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Attributes;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Models;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks.Asynchronous;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks.Openness;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.PnDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1.RouterSync;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.Upload.ForcedRedundancyLevelUpload;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.ApplicationService;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.Repository;
using Siemens.Welrator.HwConfiguration.PNFunctions.SystemRedundancy;
using Siemens.Welrator.HwConfiguration.PNFunctions.Openness.PropertyAdapters.SysRed;
using HWConfig = Siemens.Welrator.HwConfiguration;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed
{
    /// <summary>
    /// The Acf class for decentrally peripheral system redundancy feature.
    /// </summary>
    [HWConfig.Basics.Acf.Acf("AcfDecentralSystemRedundancy", 14, 0, 0, 0)]
    public class AcfDecentralSystemRedundancy : AcfBase, IDecentralInterfaceSystemRedundancy, IFinalizeImportOrMigration
    {
        /// <summary>
        /// The name of the argument indicating the current ForcedRedundancy.
        /// </summary>
        private const string s_ForcedRedundancyLevelArgumentName = "CurrentPnIoForcedRedundancyLevel";

        /// <summary>
        /// Written only by ConsistencyCheckMethods, which replaces it each time it logs a
        /// conformity error; it only feeds that message's cell parameters.
        /// </summary>
        private ILocationNavigator m_Navigator;

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="acfInfo">IAcfInfo</param>
        public AcfDecentralSystemRedundancy(Siemens.Welrator.HwConfiguration.Basics.Meta.IAcfInfo acfInfo) : base(acfInfo)
        {
        }

        /// <summary>
        /// Initialization of the acf.
        /// </summary>
        /// <param name="mgr">AcfManager</param>
        public override void InitAcf(IAcfManager mgr)
        {
            // mgr is checked before base.InitAcf because mgr.ConfigObject is read again at the end
            // for the router extension registration.
            if (mgr == null)
            {
                throw new ArgumentNullException(nameof(mgr));
            }
            base.InitAcf(mgr);

            // AcfManager is read only after base.InitAcf has run.
            var actions = AcfManager.ConfigObject.BaseActions;
            // Without BaseActions, no methods, handlers or local attributes are registered and
            // SysRedInfoCalculator is not created, so the SR info generators depend on this branch
            // having run.
            if (actions != null)
            {
                InitActions();
                InitializeSysRedInfoCalculator();
                InitAttributes();

                // PrepareRemove must unregister with the same name, priority 1000 and method, or
                // the consistency check stays attached.
                actions.RegisterMulticastMethod("CheckConsistency", 1000, ConsistencyCheckMethods);
                // Two create handlers end up subscribed: this one schedules CreateMain at step
                // 5000, and the one added in InitActions schedules OnFinalize at step 9001 for
                // objects with the Created role.
                actions.CreateInit += CreateInit;
                actions.FinalizeInit += FinalizeInit;
            }

            // Runs even when BaseActions is null; IsR1RouterSettingsEnabled throws
            // ArgumentNullException if the config object is null.
            RegisterINodeIEExtensions(mgr.ConfigObject);
        }

        /// <summary>
        /// Executed on create.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">ActionInitEventArgs</param>
        private void CreateInit(object sender, ActionInitEventArgs e)
        {
            if (e == null)
            {
                throw new System.ArgumentNullException(nameof(e));
            }

            // L-address capabilities are handled at init time, before any step callback of this
            // create runs.
            SysRedUtility.HandleLAddressCapabilies(e.ActionData.CurrentObject.ConfigObject);
            e.ActionManager.RegisterForStep(5000, CreateMain);
        }

        /// <summary>
        /// Main Create Method.
        /// </summary>
        /// <param name="stepNumber">Stepnumber</param>
        /// <param name="actionData">Acf Action Management Data</param>
        private void CreateMain(int stepNumber, HWConfig.Basics.Basics.Actions.IActionData actionData)
        {
            // No exchange custom argument exists during a plain create, so the attribute is added
            // with level 0.
            AddForcedRedundancyAttributeIfNecessary(actionData);
            // The node comes from this ACF's own config object, not from actionData, so the
            // ProfiNet interface of the ACF's device gets the attribute.
            AddUseExtendedDeviceNameAttributeIfNecessary(HWConfig.Basics.Utilities.NavigationUtilities.GetNode(AcfManager.ConfigObject, NodeType.ProfinetInterface));
        }

        /// <summary>
        /// Cleanup method to be executed, while acf is removed from xml description.
        /// </summary>
        public override void PrepareRemove()
        {
            // When AcfManager is null nothing is undone, and base.PrepareRemove is not called
            // either.
            if (AcfManager != null)
            {
                var actions = AcfManager.ConfigObject.BaseActions;
                if (actions != null)
                {
                    // Method groups are turned into new delegates here, but delegate equality
                    // compares target and method, so each -= still removes the handler added in
                    // InitActions.
                    CloseActions();

                    actions.UnregisterMulticastMethod("CheckConsistency", 1000, ConsistencyCheckMethods);
                    actions.FinalizeInit -= FinalizeInit;
                    actions.CreateInit -= CreateInit;
                }

                // Uses the same temporary-context test as registration, so only extensions that
                // were registered get unregistered.
                UnregisterINodeIEExtensions(AcfManager.ConfigObject);

                base.PrepareRemove();
            }
        }

        /// <summary>
        /// Register via Refstring for events and register generic methods.
        /// </summary>
        private void InitActions()
        {
            // The generic methods are looked up by these names; CloseActions removes the same
            // three names.
            AcfManager.BaseActions.RegisterMethod("GetRedundancyLevel", GenericMethodGetRedundancyLevel);
            AcfManager.BaseActions.RegisterMethod("SetForcedRedundancyLevel", GenericMethodSetForcedRedundancyLevel);
            AcfManager.BaseActions.RegisterMethod("AddUseExtendedDeviceName", GenericMethodAddUseExtendedDeviceName);
            AcfManager.BaseActions.RegisterMulticastMethod("GetBackPackAttributes", 5000, MulticastMethod_GetBackPackAttributes);
            AcfManager.BaseActions.RegisterMulticastMethod("SetBackPackAttributes", 5000, MulticastMethod_SetBackPackAttributes);
            AcfManager.ConfigObject.BaseActions.CreateInit += OnCreateInit;
            AcfManager.ConfigObject.BaseActions.CopyInit += OnCopyInit;
            AcfManager.ConfigObject.BaseActions.MoveInit += OnMoveInit;
            AcfManager.ConfigObject.BaseActions.ExchangeInit += OnExchangeInit;
            // Edits of either EOM attribute group schedule OnEomEdit through EditInitEom.
            AcfManager.ConfigObject.BaseActions.RegisterForEditAction(new string[] { "AllReadableEomAttributes", "SelectedReadableEomAttributes" }, EditInitEom);
        }

        private void EditInitEom(object sender, ActionInitEventArgs e)
        {
            // The EOM handling runs at step 5000 of the edit, not during the init event itself.
            e.ActionManager.RegisterForStep(5000, OnEomEdit);
        }

        internal void OnEomEdit(int stepno, IActionData data)
        {
            // A new handler with fresh OpennessUtilities is built for every edit, so no state
            // carries over between edits.
            PnIoForcedRedundancyModeOnEomEdit pnIoForcedRedundancyModeOnEomEdit = new PnIoForcedRedundancyModeOnEomEdit(new OpennessUtilities());
            pnIoForcedRedundancyModeOnEomEdit.OnEomEdit(data);
        }

        /// <summary>
        /// Register local attributes.
        /// </summary>
        private void InitAttributes()
        {
            // Both local attributes start as int 0 and are placed in the secondary data attribute
            // set.
            AcfManager.ConfigObject.AttributeAccess.AddAnyAttribute("PnIoRedundancyDataHoldTime", null, (int)0, false, "Siemens.Welrator.HwConfiguration.Basics.Basics.SecondaryDataAttributeSet");
            AcfManager.ConfigObject.AttributeAccess.AddAnyAttribute("PnIoMaximumTakeoverTime", null, (int)0, false, "Siemens.Welrator.HwConfiguration.Basics.Basics.SecondaryDataAttributeSet");
        }

        /// <summary>
        /// Deregister via Refstring for events and deregister generic methods.
        /// </summary>
        private void CloseActions()
        {
            // Mirrors InitActions name for name and handler for handler; a member added there must
            // also be removed here.
            AcfManager.BaseActions.UnregisterMethod("GetRedundancyLevel");
            AcfManager.BaseActions.UnregisterMethod("SetForcedRedundancyLevel");
            AcfManager.BaseActions.UnregisterMethod("AddUseExtendedDeviceName");
            AcfManager.BaseActions.UnregisterMulticastMethod("GetBackPackAttributes", 5000, MulticastMethod_GetBackPackAttributes);
            AcfManager.BaseActions.UnregisterMulticastMethod("SetBackPackAttributes", 5000, MulticastMethod_SetBackPackAttributes);
            AcfManager.ConfigObject.BaseActions.CreateInit -= OnCreateInit;
            AcfManager.ConfigObject.BaseActions.CopyInit -= OnCopyInit;
            AcfManager.ConfigObject.BaseActions.MoveInit -= OnMoveInit;
            AcfManager.ConfigObject.BaseActions.ExchangeInit -= OnExchangeInit;
            AcfManager.ConfigObject.BaseActions.UnregisterForEditAction(new string[] { "AllReadableEomAttributes", "SelectedReadableEomAttributes" }, EditInitEom);
        }

        /// <summary>
        /// Method is called as soon as Action Move is invoked. In this case, it registers actions used
        /// for the acf.
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">EventArgs</param>
        private void OnMoveInit(object sender, ActionInitEventArgs e)
        {
            // Move, copy and create all use step 9001 for OnFinalize.
            e.ActionManager.RegisterForStep(9001, OnFinalize);
        }

        ///<summary>
        ///Initialization for action on exchange.
        ///</summary>
        /// <param name="sender">object</param>
        /// <param name="e">ActionInitEventArgs</param>
        private void OnExchangeInit(object sender, ActionInitEventArgs e)
        {
            // Check-only runs and exchanges that happen inside a create operation skip the forced
            // level handover.
            if (e.ActionManager.IsCheckOnly || e.ActionData.CurrentObject.OperationalMode.HasFlag(OperationalModes.InsideCreate))
            {
                return;
            }
            // The key is added with a boxed uint 0 for every handled exchange object, so a later
            // read always finds a uint even when the source has no value to pass on.
            e.ActionData.CustomArguments.Add(s_ForcedRedundancyLevelArgumentName, (uint)0);
            // The source object saves its current forced level; a destination that lacks the
            // attribute gets it in PostExchangeActions at step 6000, using the value saved in the
            // custom arguments.
            if (((IExchangeActionData)e.ActionData).GetRoles(e.ActionData.CurrentObject) == HWConfig.Basics.Basics.Actions.ActionObjectRoles.Source)
            {
                AttributeAccessCode attrStateResult = new AttributeAccessCode();
                // The access code is not inspected; whatever GetAnyAttribute returns is stored.
                uint forcedRedundancyState = e.ActionData.CurrentObject.AttributeAccess.GetAnyAttribute<uint>("PnIoForcedRedundancyLevel", attrStateResult);

                e.ActionData.CustomArguments[s_ForcedRedundancyLevelArgumentName] = forcedRedundancyState;
            }
            else if (((IExchangeActionData)e.ActionData).GetRoles(e.ActionData.CurrentObject) == HWConfig.Basics.Basics.Actions.ActionObjectRoles.Destination && e.ActionData.CurrentObject.AttributeAccess.GetAttributeProperties("PnIoForcedRedundancyLevel") == null)
            {
                // Destinations that already carry the attribute keep their own value and are not
                // scheduled.
                e.ActionManager.RegisterForStep(6000, PostExchangeActions);
            }
        }

        private void PostExchangeActions(int stepNumber, HWConfig.Basics.Basics.Actions.IActionData actionData)
        {
            // For example, a source with level 2 stores 2 in the custom argument, and a capable
            // destination is then given the attribute with value 2.
            AddForcedRedundancyAttributeIfNecessary(actionData);
        }

        /// <summary>
        /// Adds the forced redundancy level attribute if ncessary.
        /// It is not necessary if the device is not capable of redundant intf modules.
        /// </summary>
        /// <param name="actionData">Action Management Data</param>
        private void AddForcedRedundancyAttributeIfNecessary(IActionData actionData)
        {
            IAttributeAccess attrAccessRecord = actionData.CurrentObject.AttributeAccess;
            // Both capability attributes are read with false as the fallback, so the forced level
            // is added only when both are present and true.
            if (Common.Utility.GetAttribute(attrAccessRecord, "PnIoRedundantARSupported", false) &&
                Common.Utility.GetAttribute(attrAccessRecord, "PnIoPrmBeginPrmEndSequenceSupported", false))
            {
                // The initial value is the one saved during an exchange, or 0 when no custom
                // argument exists.
                attrAccessRecord.AddAnyAttribute("PnIoForcedRedundancyLevel", null, GetForcedRedundancyStateFromActionData(actionData), false, true);
            }
        }

        /// <summary>
        /// Method to obtain the PreferredRedundancyState from actionData.
        /// Note that during exchange action, the objects preferred/forced mode are reset to default value, and the original value is stored in a custom argument.
        /// </summary>
        ///<param name="actionData">The action data.</param>
        ///<returns>The preferred redundancy state</returns>
        private uint GetForcedRedundancyStateFromActionData(IActionData actionData)
        {
            // The unboxing cast succeeds because only uint values are stored under this key; a
            // value boxed as another type would throw InvalidCastException.
            if (actionData.CustomArguments.AllKeys.ToList().Contains(s_ForcedRedundancyLevelArgumentName))
            {
                return (uint)actionData.CustomArguments[s_ForcedRedundancyLevelArgumentName];
            }
            return 0;
        }

        /// <summary>
        /// Method is called as soon as Action Copy is invoked. In this case, it registers actions used
        /// for the acf.
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">EventArgs</param>
        private void OnCopyInit(object sender, ActionInitEventArgs e)
        {
            e.ActionManager.RegisterForStep(9001, OnFinalize);
        }

        /// <summary>
        /// Method is called as soon as Action Create is invoked. In this case, it registers actions used
        /// for the acf.
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">EventArgs</param>
        private void OnCreateInit(object sender, ActionInitEventArgs e)
        {
            // Only objects whose roles include the Created flag are finalized; other objects
            // taking part in the create are skipped.
            if ((((ICreateActionData)e.ActionData).GetRoles(e.ActionData.CurrentObject) & HWConfig.Basics.Basics.Actions.ActionObjectRoles.Created) != 0)
            {
                e.ActionManager.RegisterForStep(9001, OnFinalize);
            }
        }

        /// <summary>
        /// Method is called for all acfs as soon first InitActions are called (can be either
        /// Create, Copy or Move).
        /// </summary>
        /// <param name="stepNo">Step no</param>
        /// <param name="data">Action management data</param>
        private void OnFinalize(int stepNo, IActionData data)
        {
            // Objects belonging to a PISD capable IO device are left alone; for all others the
            // container of the current core object is handed on as the head module.
            if (!Common.ProjectIntegratedSharedDeviceService.BelongsToPisdCapableIoDevice(data.CurrentObject.CoreObject))
            {
                SetESObjectOnlyFlagIfNeeded(HWConfig.Basics.Utilities.NavigationUtilities.GetContainer(data.CurrentObject.CoreObject));
            }
        }

        private void FinalizeInit(object sender, Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ActionInitEventArgs eventArgs)
        {
            var actionData = eventArgs.ActionData;
            if (actionData != null)
            {
                // Passes this ACF as the IFinalizeImportOrMigration; its three members here return
                // null, return false, or do nothing.
                actionData.FinalizeImportOrMigration(this);
            }
        }

        private void AddUseExtendedDeviceNameAttributeIfNecessary(IConfigBase currentObject)
        {
            // Null comes in when no ProfiNet interface node was found, or when the "Node" argument
            // was missing or was not an IConfigObject.
            if (currentObject == null)
            {
                return;
            }
            var interfaceSubmodule = currentObject.GetParent();
            // An interface submodule that already has PnUseStationNameAsPrefix never gets
            // UseExtendedDeviceName.
            if (interfaceSubmodule.AttributeAccess.GetAttributeProperties("PnUseStationNameAsPrefix") != null)
            {
                return;
            }

            // The module above the interface submodule must define a Redundancy attribute; without
            // it the device is treated as not redundant and nothing is added.
            if (interfaceSubmodule.LinkAccess.ParentObject.AttributeAccess.GetAttributeProperties("Redundancy") == null)
            {
                return;
            }

            // Adding only when the attribute is missing makes repeated calls, from create, the
            // generic method and the backpack setter, leave existing values unchanged.
            if (currentObject.AttributeAccess.GetAttributeProperties("UseExtendedDeviceName") == null)
            {
                currentObject.AttributeAccess.AddAnyAttribute<bool>("UseExtendedDeviceName", null, false, false, true);
            }
        }

        /// <summary>
        /// Set by InitializeSysRedInfoCalculator; the protected setter lets derived classes put in
        /// their own calculator.
        /// </summary>
        public ISysRedInfoCalculator SysRedInfoCalculator
        {
            get;
            protected set;
        }

        public RedundancyLevel RedundancyLevel()
        {
            // Any missing link in the manager, config object or core object chain gives NotSet
            // instead of throwing.
            if (AcfManager?.ConfigObject?.CoreObject == null)
            {
                return Siemens.Welrator.HwConfiguration.PNFunctions.RedundancyLevel.NotSet;
            }
            return RedundancyLevelHelper.GetRedundancyLevel(AcfManager.ConfigObject.CoreObject, AcfManager.ConfigObject.HwcnBasicsFacade);
        }

        /// <summary>
        /// Generates the SR info data based on the redundancy level, in the format of the requested type.
        /// </summary>
        public virtual T GetSRInfoData<T>(int?  stationNumber = null) where T : class
        {
            // Dispatches on the exact requested type: ParameterDatasetStruct uses the S71500
            // generator, SRInfoDataRecordStructForSdb2003 the S7400 generator, byte[] yields null,
            // and any other type throws NotSupportedException.
            Type type = typeof(T);
            if (type == typeof(ParameterDatasetStruct))
            {
                // Both generators are called with true here, so they return the struct and not its
                // serialized bytes.
                return GenerateSRInfoDataForS71500<ParameterDatasetStruct>(true, stationNumber) as T;
            }
            if (type == typeof(SRInfoDataRecordStructForSdb2003))
            {
                return GenerateSRInfoDataForS7400<SRInfoDataRecordStructForSdb2003>(true) as T;
            }
            if (type == typeof(byte[]))
            {
                return default(T);
            }
            throw new NotSupportedException(type.ToString());
        }

        /// <summary>
        /// Initializes the system redundancy info calculator.
        /// </summary>
        protected virtual void InitializeSysRedInfoCalculator()
        {
            // Built from the core object that InitAcf's base call made available through
            // AcfManager.
            SysRedInfoCalculator = new SRInfoCalculator.SysRedInfoCalculator(AcfManager.ConfigObject.CoreObject);
        }

        private T GenerateSRInfoDataForS71500<T>(bool parameterDatasetStruct, int?  stationNumber = null) where T : class
        {
            // NotSet returns null before the calculator is consulted; RedundancyLevel() is
            // evaluated again for each later use, so every use sees the current project state.
            if (RedundancyLevel() == Siemens.Welrator.HwConfiguration.PNFunctions.RedundancyLevel.NotSet)
            {
                return default(T);
            }
            // Needs the concrete SysRedInfoCalculator type, since GetSRInfoDataValues is called on
            // that class; a null result from it gives a null return.
            var sysRedInfoValues = (SysRedInfoCalculator as SRInfoCalculator.SysRedInfoCalculator).GetSRInfoDataValues(RedundancyLevel(), stationNumber);
            if (sysRedInfoValues == null)
            {
                return null;
            }
            // The record is serialized first and then wrapped as a para block inside dataset
            // number 0x3108.
            byte[] bytes = new SrInfoDataRecordStruct()
            {
                NAPType = GetNAPType(RedundancyLevel()),
                RTHT = sysRedInfoValues.RedundancyDataHoldTime,
                MaxTakeOverTime = sysRedInfoValues.MaxTakeOverTime
            }.ToByteArray;
            if (bytes != null)
            {
                ParameterDatasetStruct parameterDataSet = new ParameterDatasetStruct()
                {
                    ParaDSNumber = 0x3108
                };
                parameterDataSet.AddParaBlock(bytes);
                // false gives the serialized dataset bytes, true the dataset object itself.
                if (!parameterDatasetStruct)
                {
                    return parameterDataSet.ToByteArray as T;
                }
                return parameterDataSet as T;
            }
            return default(T);
        }

        private T GenerateSRInfoDataForS7400<T>(bool parameterDatasetStruct) where T : class
        {
            RedundancyLevel redundancyLevel = RedundancyLevel();
            // The controller interface is found from the device interface; GetControllerInterface
            // falls back to the IO systems when that lookup returns null.
            var interfaceSubmodule = GetControllerInterface(NavigationUtilities.GetControllerInterfaceOfDeviceInterface(AcfManager.ConfigObject));
            if (IsSRInfoDataBlockNecessary(redundancyLevel, interfaceSubmodule))
            {
                // The IO system and the IO device within it, together with both interfaces, supply
                // the values for the SR table.
                ICoreObject ioSystem = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(interfaceSubmodule.ConfigObject.CoreObject);
                IConfigBase ioDevice = NavigationUtilities.GetIODevice(AcfManager.ConfigObject, ioSystem);
                var sysRedTableValues = new SysRedTableValues(AcfManager.ConfigObject, interfaceSubmodule.ConfigObject, ioDevice);
                if (!parameterDatasetStruct)
                {
                    // Both branches build the block again from the same level and values; only the
                    // returned form differs.
                    return GetSRInfoDataBlock(redundancyLevel, sysRedTableValues).ToByteArray as T;
                }
                return GetSRInfoDataBlock(redundancyLevel, sysRedTableValues) as T;
            }
            return default(T);
        }

        private IConfigObject GetControllerInterface(IConfigObject interfaceSubmodule)
        {
            // With no direct controller interface, the first IO system that has a master supplies
            // it; if none does, ArgumentNullException is thrown.
            if (interfaceSubmodule == null)
            {
                foreach (var headmodule in NavigationUtilities.GetIOSystemsFromIODeviceInterfaceSubmodule(AcfManager.ConfigObject))
                {
                    interfaceSubmodule = NavigationUtilities.GetMasterOfMasterSystem(headmodule);
                    if (interfaceSubmodule != null)
                    {
                        return interfaceSubmodule;
                    }
                }
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }
            return interfaceSubmodule;
        }

        private SRInfoDataRecordStructForSdb2003 GetSRInfoDataBlock(RedundancyLevel level, SysRedTableValues values)
        {
            SRInfoDataRecordStructForSdb2003 srInfoData = new SRInfoDataRecordStructForSdb2003();
            // Input valid on backup AR is always 0 and the block version is fixed at 0x100.
            srInfoData.BlockVersion = 0x100;
            srInfoData.NAPType = GetNAPType(level);
            srInfoData.InputValidOnBackupAR = 0x0000;
            srInfoData.MaxTakeOverTime = values.MaxTakeOverTime;
            // Only levels whose enum value is greater than R1None take the computed hold time;
            // every other level gets 0xFFFF.
            if (level > Siemens.Welrator.HwConfiguration.PNFunctions.RedundancyLevel.R1None)
            {
                srInfoData.RedundancyDataHoldTime = values.RedundancyDataHoldTime;
            }
            else
            {
                srInfoData.RedundancyDataHoldTime = 0xFFFF;
            }
            // The length is taken from the serialized block after every other field is set, so any
            // field added later must be set before this line.
            srInfoData.BlockLength = srInfoData.ToByteArray.Length;
            return srInfoData;
        }

        /// <summary>
        /// R1None never needs a block. NotSet needs one only if both containers support CIR and
        /// this ACF object's container also supports CIR in non-redundant mode. Every other level
        /// always needs one.
        /// </summary>
        private bool IsSRInfoDataBlockNecessary(RedundancyLevel level, IConfigObject interfaceSubmodule)
        {
            if (level != Siemens.Welrator.HwConfiguration.PNFunctions.RedundancyLevel.R1None)
            {
                // Container of the controller-side submodule that was passed in; the next line
                // takes the container of this ACF's own object.
                IConfigObject deviceInterface = interfaceSubmodule.LinkAccess.GetLinkedObject(BaseDeviceItemData.Container);
                IConfigObject controllerInterface = AcfManager.ConfigObject.LinkAccess.GetLinkedObject(BaseDeviceItemData.Container);
                if (level == Siemens.Welrator.HwConfiguration.PNFunctions.RedundancyLevel.NotSet)
                {
                    if (!IsPnIoCirSupported(controllerInterface) || !IsPnIoCirSupported(deviceInterface) || !IsPnIoCirNonRedundantSupported(controllerInterface))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        private bool IsPnIoCirSupported(IConfigObject head)
        {
            // A missing container counts as not CIR capable and so blocks the NotSet case.
            if (head == null)
            {
                return false;
            }
            return head.AttributeAccess.GetAnyAttribute<bool>("PnIoCIR_Supported", new AttributeAccessCode());
        }

        private bool IsPnIoCirNonRedundantSupported(IConfigObject head)
        {
            // A missing container, or a missing attribute through the true fallback, counts as
            // supported, so it never blocks by itself.
            if (head == null)
            {
                return true;
            }
            return head.AttributeAccess.GetAnyAttribute<bool>("PnIoCIRNonRedundant_Supported", new AttributeAccessCode(), true);
        }

        private int GetNAPType(RedundancyLevel level)
        {
            // For example, R1SRA gives 2; NotSet and any other level fall to the default 1, the
            // same value as R1SR.
            switch (level)
            {
                case Siemens.Welrator.HwConfiguration.PNFunctions.RedundancyLevel.R1None:
                    return 0;
                case Siemens.Welrator.HwConfiguration.PNFunctions.RedundancyLevel.R1SR:
                    return 1;
                case Siemens.Welrator.HwConfiguration.PNFunctions.RedundancyLevel.R1SRA:
                    return 2;
                case Siemens.Welrator.HwConfiguration.PNFunctions.RedundancyLevel.R1Std:
                    return 3;
                default:
                    return 1;
            }
        }

        private void SetESObjectOnlyFlagIfNeeded(ICoreObject headmodule)
        {
            if (headmodule == null)
            {
                return;
            }
            // Init must run before HeadModuleExists is asked.
            IRedundantIMDevice sut = new RedundantIMDevice(headmodule, new RedundantIMSupportedChecker(headmodule));
            sut.Init();
            // The flag is set only when both a left and a right head module exist; a single head
            // module leaves it unchanged.
            if (sut.HeadModuleExists(HeadModulePosition.Left) && sut.HeadModuleExists(HeadModulePosition.Right))
            {
                var redundantIMESObjectOnlySetter = new RedundantIMESObjectOnlySetter(headmodule, sut);
                redundantIMESObjectOnlySetter.Set();
            }
        }

        private void ConsistencyCheckMethods(IMethodData methodData)
        {
            // Only the R1None level is checked; every other level passes without a message.
            RedundancyLevel level = RedundancyLevel();
            ICheckConsistencyMethodData checkConsistencyMethodData = methodData as ICheckConsistencyMethodData;
            if (level == Siemens.Welrator.HwConfiguration.PNFunctions.RedundancyLevel.R1None)
            {
                // The first controller interface linked to this device interface is checked for
                // conformity together with this ACF's object.
                IConfigObject headmodule = NavigationUtilities.GetControllerInterfacesOfDeviceInterface(AcfManager.ConfigObject).FirstOrDefault();
                var checkSupportedConformity = new CheckSupportedConformity(new CheckSupportedConformitiyRepository(headmodule, AcfManager.ConfigObject));
                if (!checkSupportedConformity.IsConfigurationValid())
                {
                    ICoreObject coreObject = AcfManager.ConfigObject.CoreObject.GetParent();
                    ICoreObject deviceObject = headmodule.ConfigObject.CoreObject.GetParent();
                    // The message names the parent of this ACF's object and the parent of the
                    // controller interface, in that order.
                    String[] names = new String[] { AttributeUtilities.GetName(coreObject), AttributeUtilities.GetName(deviceObject) };
                    m_Navigator = GeneralUtilities.GetLocationNavigator(coreObject, "LogicalNet", String.Empty, String.Empty, null);
                    checkConsistencyMethodData.Log(AcfManager.ConfigObject, "PnFunctionsSystemRedundancyFeedback", "CC_ERROR_SYSRED_UNSUPPORTED_CONFORMITY",
                                            new MessageCellParameters(m_Navigator, names), string.Empty);
                    // The error return code is set on this ACF's object along with the logged
                    // message.
                    checkConsistencyMethodData.SetReturnCode(AcfManager.ConfigObject, HWConfig.Basics.Basics.Actions.ActionReturnCode.Error);
                }
            }
        }

        /// <summary>
        /// Gets the object in which attributes coming from import or upload are stored.
        /// </summary>
        /// <param name="configObject">indicates the import object</param>
        /// <param name="attributeName">the attribute label</param>
        /// <returns>Always null.</returns>
        public IConfigObject GetObjectToSetUploadImportAttribute(HWConfig.Basics.Basics.IConfigBase configObject, string attributeName)
        {
            // Import and upload attributes are never redirected to another object.
            return null;
        }

        /// <summary>
        /// Method to set attributes, coming from import or upload. Set normal attributes is not supported.
        /// </summary>
        /// <param name="configObject">ConfigObject</param>
        /// <param name="attributeName">Attribute Name</param>
        /// <param name="attributeValue">Attribute Value</param>
        /// <returns>True, if attribute has been set</returns>
        public bool CheckAndSetSpecialUploadImportAttribute(IConfigBase configObject, string attributeName, object attributeValue)
        {
            // No special import or upload attribute is handled, so the caller keeps its own
            // default handling.
            return false;
        }

        /// <summary>
        /// Method that contains further necessary finalizations.
        /// </summary>
        public void FurtherNecessaryFinalizations(IConfigBase configObject)
        {
        }

        /// <summary>
        /// Gets the Redundancy Level of the given AR.
        /// </summary>
        /// <param name="methodData">IMethodData</param>
        private void GenericMethodGetRedundancyLevel(IMethodData methodData)
        {
            // The enum value is returned as a byte; for example NotSet is returned as whatever
            // byte value NotSet has in the enum.
            methodData.ReturnValue = (byte)RedundancyLevel();
        }

        /// <summary>
        /// Sets the preferred Redundancy Level of the given AR by uploading.
        /// </summary>
        /// <param name="methodData">IMethodData</param>
        private void GenericMethodSetForcedRedundancyLevel(IMethodData methodData)
        {
            if (methodData == null)
            {
                return;
            }

            // True is returned when no ArCommunicationData byte array is supplied; otherwise the
            // upload service's result replaces it.
            methodData.ReturnValue = true;
            var data = methodData.Arguments["ArCommunicationData"] as byte[];
            if (data != null)
            {
                var arCommunicationDataDto = new ArCommunicationDataDto(data);
                // The setter writes to the config object passed in the method data, which may
                // differ from this ACF's own object.
                IForcedRedundancyLevelSetter redundancyLevelSetter = new ForcedRedundancyLevelSetter(methodData.ConfigObject.CoreObject);
                var forcedRedundancyModeUploadService = new ForcedRedundancyLevelUploadService(arCommunicationDataDto, this, redundancyLevelSetter);
                methodData.ReturnValue = forcedRedundancyModeUploadService.TryUploadForcedRedundancyLevel();
            }
        }

        /// <summary>
        /// Adds the attribute useExtendedDeviceName if it is missing and R1 is used .
        /// </summary>
        /// <param name="methodData">IMethodData</param>
        private void GenericMethodAddUseExtendedDeviceName(IMethodData methodData)
        {
            // A missing or non-IConfigObject "Node" argument becomes null, and the helper then
            // returns without change.
            AddUseExtendedDeviceNameAttributeIfNecessary(methodData.Arguments["Node"] as IConfigObject);
        }

        /// <summary>
        /// Gets the values for the attributes to be added as backpack, described by Refstring entry "EomCommonAttributes".
        /// </summary>
        /// <param name="methodData">IMethodData</param>
        private void MulticastMethod_GetBackPackAttributes(IMethodData methodData)
        {
            if (methodData == null)
            {
                return;
            }
            // The caller's dictionary is filled in place, keyed by attribute id; a missing or
            // wrongly typed argument leaves it untouched.
            var attributes = methodData.Arguments["Attributes"] as IDictionary<long, string>;
            if (attributes == null)
            {
                return;
            }
            var interfaceSubmodule = HWConfig.Basics.Utilities.NavigationUtilities.GetNode(AcfManager.ConfigObject, NodeType.ProfinetInterface);
            if (interfaceSubmodule == null)
            {
                return;
            }

            AttributeAccessCode useExtendedDeviceNameAttributeProperties = new AttributeAccessCode();
            var useExtendedDeviceName = interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("UseExtendedDeviceName", useExtendedDeviceNameAttributeProperties);
            // The entry is added only when the attribute could be read, so devices without
            // UseExtendedDeviceName contribute nothing.
            if (useExtendedDeviceNameAttributeProperties.IsOkay)
            {
                // bool.ToString gives "True" or "False", which Convert.ToBoolean in the setter
                // reads back regardless of case.
                attributes.Add(1084L, useExtendedDeviceName.ToString());
            }
        }

        /// <summary>
        /// Sets the attributes from the backpack, described by Refstring entry "EomCommonAttributes".
        /// </summary>
        /// <param name="methodData">IMethodData</param>
        private void MulticastMethod_SetBackPackAttributes(IMethodData methodData)
        {
            if (methodData == null)
            {
                return;
            }
            var attributes = methodData.Arguments["Attributes"] as IDictionary<long, string>;
            if (attributes == null)
            {
                return;
            }
            var interfaceSubmodule = HWConfig.Basics.Utilities.NavigationUtilities.GetNode(AcfManager.ConfigObject, NodeType.ProfinetInterface);
            // Ensures the attribute exists, where the device qualifies, before a backpack value is
            // written to it.
            AddUseExtendedDeviceNameAttributeIfNecessary(interfaceSubmodule);

            string attrValString;
            // Only entry 1084 is consumed; any other keys in the dictionary are ignored here.
            if (attributes.TryGetValue(1084L, out attrValString))
            {
                var attributeValue = Convert.ToBoolean(attrValString, CultureInfo.InvariantCulture);
                interfaceSubmodule.AttributeAccess.SetAnyAttribute<bool>("UseExtendedDeviceName", attributeValue);
            }
        }

        private void RegisterINodeIEExtensions(IConfigBase interfaceSubmodule)
        {
            // Extensions are handled only outside a temporary context; a null interface throws
            // ArgumentNullException.
            if (!IsR1RouterSettingsEnabled(interfaceSubmodule))
            {
                return;
            }

            var registrator = LoadRegistrator(interfaceSubmodule);
            registrator.RegisterExtensions(interfaceSubmodule.CoreObject);
        }

        private void UnregisterINodeIEExtensions(IConfigBase interfaceSubmodule)
        {
            if (!IsR1RouterSettingsEnabled(interfaceSubmodule))
            {
                return;
            }

            var registrator = LoadRegistrator(interfaceSubmodule);
            registrator.UnregisterExtensions(interfaceSubmodule.CoreObject);
        }

        private bool IsR1RouterSettingsEnabled(IConfigBase interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }

            return !interfaceSubmodule.HwcnBasicsFacade.IsTemporaryContext;
        }

        private IRouterSettingsExtensionRegistrator LoadRegistrator(IConfigBase interfaceSubmodule)
        {
            // The registrator is loaded by its DLC name; a load that does not produce an
            // IRouterSettingsExtensionRegistrator throws InvalidOperationException instead of
            // returning null.
            var registrator = interfaceSubmodule.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1.RouterSync.RouterSettingSynchronizerRegistratorDlc") as IRouterSettingsExtensionRegistrator;
            if (registrator == null)
            {
                throw new InvalidOperationException("Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1.RouterSync.RouterSettingSynchronizerRegistratorDlc cannot be loaded");
            }
            return registrator;
        }
    }
}
