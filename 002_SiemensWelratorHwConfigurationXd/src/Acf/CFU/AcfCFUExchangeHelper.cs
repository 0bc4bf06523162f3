using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.CFU
{
    /// <summary>
    /// Singleton that joins copy/paste and exchange actions. After a paste it marks a V1.0 DI/DQ
    /// module undeletable. After a head module firmware change it exchanges the module in slot 1
    /// for the type that matches the new firmware.
    /// </summary>
    [AcfAttribute("AcfCFUExchangeHelper", 17, 0, 0, 0)]
    internal class AcfCFUExchangeHelper : AcfSingletonBase
    {
        #region Fields
        /// <summary>
        /// store the m_BaseActions from the Acfmanager, to unsubscribe later.
        /// </summary>
        private IBaseActions m_BaseActions;

        /// <summary>
        /// Map of D_Q-COT target type for DI[x]/DQ[y]-subslots matching to the corresponding COT type identifier.
        /// </summary>
        private Dictionary<string, string> m_DIDQCotTypes = new Dictionary<string, string>()
        {
            {"V1.0","CFU\\IE\\PNIO\\MDD_6ES7_655_5PX11_0XX0_DI_DQ_V1.0"},
            {"V1.2","CFU\\IE\\PNIO\\MDD_6ES7_655_5PX11_0XX0_DI_DQ_V1_2"},
            {"V2.0","CFU\\IE\\PNIO\\MDD_6ES7_655_5PX11_0XX0_DI_DQ_V2_0"}
        };

        /// <summary>
        /// Map of  DIQ16-COT target type for DIQ16 matching to the corresponding COT type identifier.
        /// </summary>
        private Dictionary<string, string> m_DIQCotTypes = new Dictionary<string, string>()
        {
            {"V1.2","CFU\\IE\\DIQ16\\MDD_6ES7_655_5PX31_1XX0_DI_DQ_V1_2"},
            {"V2.0","CFU\\IE\\DIQ16\\MDD_6ES7_655_5PX31_1XX0_DI_DQ_V2_0"}
        };
        #endregion

        #region Construction
        public AcfCFUExchangeHelper(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }
        #endregion

        #region AcfSingletonBase method overrides
        /// <summary>
        /// Both handlers are attached to mgr.BaseActions and must be detached again in
        /// PrepareRemove. Otherwise the event source keeps this instance alive and it keeps
        /// reacting to actions.
        /// </summary>
        public override void InitAcf(IAcfManager mgr)
        {
            if (mgr == null)
            {
                throw new ArgumentNullException("mgr");
            }

            base.InitAcf(mgr);

            // subscribe to copy/paste / exchange events
            m_BaseActions = mgr.BaseActions;
            m_BaseActions.CopyInit += CopyInit;
            m_BaseActions.ExchangeInit += ExchangeInit;

        }

        /// <summary>
        /// Check-only runs and temporary contexts register nothing, so only real pastes into a
        /// persistent context can change IsUndeletable.
        /// </summary>
        void CopyInit(object sender, ActionInitEventArgs e)
        {
            if (!e.ActionManager.IsCheckOnly)
            {
                if (!e.ActionData.CurrentObject.HwcnBasicsFacade.IsTemporaryContext)
                {
                    // Execute this action at step 9000
                    e.ActionManager.RegisterForStep(9000, this.CreateFinalize);
                }
            }
        }

        private void CreateFinalize(int sequenceNumber, IActionData data)
        {
            if (data == null)
            {
                return;
            }

            // Copy actions whose data is not paste data are ignored.
            IPasteActionData pasteActionData = data as IPasteActionData;
            if (pasteActionData == null)
            {
                return;
            }


            #region set undeletable attribute

            // Get the inserted module and check wether it must be set undeletable
            IConfigObject insertedModule = pasteActionData.CurrentObject;
            // The attribute is written only when it is not already true, so pasting a module that
            // already carries it changes nothing.
            if ((insertedModule != null)
                && IsDiqModuleMustBeUndeletable(insertedModule)
                && !insertedModule.AttributeAccess.GetAnyAttribute("IsUndeletable", new AttributeAccessCode(), false))
            {
                insertedModule.AttributeAccess.SetAnyAttribute("IsUndeletable", true);
            }
            #endregion

        } //CreateFinalize()

        public override void PrepareRemove(IAcfManager mgr)
        {
            if (mgr == null)
            {
                throw new ArgumentNullException("mgr");
            }

            base.PrepareRemove();
            mgr.BaseActions.ExchangeInit -= ExchangeInit;
            mgr.BaseActions.CopyInit -= CopyInit;

        }
        #endregion

        #region Methods

        /// <summary>
        /// Handle ExchangeInit-events to take part in state changing exchange actions.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="args">Event arguments</param>
        private void ExchangeInit(object sender, ActionInitEventArgs args)
        {
            // Roles are bit flags tested separately. An object holding both roles gets both
            // handlers registered at step 9000.
            IExchangeActionData actionData = args.ActionData as IExchangeActionData;
            if (actionData == null)
            {
                return;
            }

            // If headmodule firmware changed we want to exchange our normly plugged headmodules module
            if ((actionData.GetRoles(actionData.CurrentObject) & ActionObjectRoles.MasterOfChangeFirmwareVersion) == ActionObjectRoles.MasterOfChangeFirmwareVersion)
            {
                args.ActionManager.RegisterForStep(9000, this.OnExchangeFinalize);
            }
            // And finaly the replaced module must change too
            if ((actionData.GetRoles(actionData.CurrentObject) & ActionObjectRoles.DependentOfChangeFirmwareVersion) == ActionObjectRoles.DependentOfChangeFirmwareVersion)
            {
                args.ActionManager.RegisterForStep(9000, this.OnExchangeExchange);
            }
        }


        /// <summary>
        /// Within a ExchangeInit-event replace a normaly implugged headmodule with the correct versioning id. 
        /// This module must be exchanged after the headmodule itself.
        /// </summary>
        /// <param name="step">Given Step</param>
        /// <param name="data">Given Exchange Data</param>
        private void OnExchangeFinalize(int step, IActionData actionData)
        {
            IExchangeActionData data = actionData as IExchangeActionData;
            if (data == null)
            {
                return;
            }

            // Only a head module is handled. The module at position 1 of its rack is the one
            // matched to the head module firmware.
            IConfigBase headmodule = data.CurrentObject;
            if (!Siemens.Welrator.HwConfiguration.Basics.Utilities.DeviceItemType.IsHeadmodule(headmodule))
                return;

            IConfigObject ownerRack = Siemens.Welrator.HwConfiguration.Basics.Utilities.NavigationUtilities.GetRack(headmodule);
            if (ownerRack == null)
            {
                return;
            }

            IConfigBase existingModule = (IConfigBase)Siemens.Welrator.HwConfiguration.Basics.Utilities.NavigationUtilities.GetElementByPositionNumber(ownerRack, 1);
            if (existingModule == null)
            {
                return;
            }

            // The paste-time lock is lifted before the version check. So it is cleared even when
            // the versions already match and no exchange follows.
            if (IsDiqModuleMustBeUndeletable(existingModule)
                && existingModule.AttributeAccess.GetAnyAttribute<bool>("IsUndeletable", new AttributeAccessCode(), false))
            {
                existingModule.AttributeAccess.SetAnyAttribute("IsUndeletable", false);
            }

            string headmoduleFirmware = AttributeUtilities.GetFwVersion(headmodule);
            string existingModuleFirmware = AttributeUtilities.GetFwVersion(existingModule);
            string headmoduleName = AttributeUtilities.GetTypeName(headmodule);
            // Comparison ignores case, and two null versions count as equal, so no exchange
            // happens in either case.
            if (String.Compare(headmoduleFirmware, existingModuleFirmware, StringComparison.InvariantCultureIgnoreCase) == 0)
                return;

            //  check if module could be exchanged
            if (m_DIDQCotTypes.ContainsKey(headmoduleFirmware) && headmoduleName.StartsWith("CFU-PA")) // for CFU-PA or CFU-DIQ
            {
                // exchange existingModule
                this.ExchangeModules(existingModule, m_DIDQCotTypes[headmoduleFirmware]);
                return;
            }

            if (m_DIQCotTypes.ContainsKey(headmoduleFirmware) && headmoduleName.StartsWith("CFU-DIQ")) // for CFU-PA or CFU-DIQ
            {
                // exchange existingModule
                this.ExchangeModules(existingModule, m_DIQCotTypes[headmoduleFirmware]);
            }
        }

        /// <summary>
        /// Replace a normaly implugged DIQ16 with the correct versioning id.
        /// This module must be exchanged after the headmodule itself.
        /// </summary>
        /// <param name="step">Given Step</param>
        /// <param name="data">Given Exchange Data</param>
        private void OnExchangeExchange(int step, IActionData actionData)
        {
            if (actionData == null)
            {
                return;
            }

            // Acts only on a head module while the engineering system state is PowerOnOffline. In
            // every other state the slot 1 module stays as it is.
            EngineeringSystemStates state = actionData.CurrentObject.HwcnBasicsFacade.EngineeringSystemState;
            if (Siemens.Welrator.HwConfiguration.Basics.Utilities.DeviceItemType.IsHeadmodule(actionData.CurrentObject)
                && (EngineeringSystemStates.PowerOnOffline == state))
            {
                // search for the header module
                IConfigObject mainRack = Siemens.Welrator.HwConfiguration.Basics.Utilities.NavigationUtilities.GetRack(actionData.CurrentObject);

                // Search the slot 1 module of the parent rack e.g. the DIQ16
                IConfigBase modulInSlot1 = (IConfigBase)Siemens.Welrator.HwConfiguration.Basics.Utilities.NavigationUtilities.GetElementByPositionNumber(mainRack, 1);
                // An empty slot 1 needs no exchange. Otherwise the target is the module's own type
                // name, resolved to a compatible type by ExchangeModules.
                if (modulInSlot1 == null)
                {
                    return;
                }

                // if a module is located in slot 1, so exchange it with correct type
                this.ExchangeModules(modulInSlot1, modulInSlot1.CoreObject.GetConfigObjectTypeName());

            }
        }

        /// <summary>
        /// Runs a separate exchange action for one module in the default feedback context. If no
        /// compatible type, action data or action manager is available, the module is left
        /// unchanged without any message.
        /// </summary>
        private void ExchangeModules(IConfigBase existingModule, string targetModuleName)
        {
            IConfigObjectTypeInfo moduleInSlot1TypeInfo = existingModule.HwcnBasicsFacade.GetCompatibleConfigObjectType(targetModuleName);
            if (existingModule == null || moduleInSlot1TypeInfo == null)
            {
                return;
            }

            IHwcnBasicsFacade facade = existingModule.HwcnBasicsFacade;
            IExchangeActionData exchangeActionData = facade.CreateExchangeActionData() as IExchangeActionData;
            if (exchangeActionData == null)
            {
                return;
            }

            exchangeActionData.Init(facade.FeedbackService.DefaultContext);
            exchangeActionData.AddItemToExchange(existingModule, moduleInSlot1TypeInfo);

            IActionManager exchangeManager = facade.CreateExchangeActionManager();
            if (exchangeManager != null)
            {
                exchangeManager.Execute(exchangeActionData);
            }

        }

        // check if the module must be undeletable
        private bool IsDiqModuleMustBeUndeletable(IConfigBase ExistingDiDq)
        {
            // True only for subtype "CFU.IO.DI.DQ" with firmware exactly "V1.0", compared
            // case-sensitively. "v1.0" or "V1.2" both return false.
            Subtype subtype = Subtype.Get(ExistingDiDq);
            string hwversion = AttributeUtilities.GetFwVersion(ExistingDiDq);
            if (subtype != null && subtype.SubType == "CFU.IO.DI.DQ" && hwversion == "V1.0")
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
