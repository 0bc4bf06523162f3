/*
 * Vetoes copy, move and exchange actions on modules of this station family. InitAcf subscribes
 * three handlers on the manager's base actions and registers an exchange-module method, and
 * PrepareRemove undoes both, so m_BaseActions is the shared event source and InitAcf must run
 * first. Copies, and moves in the Child role, run ValidateDoubleWidthTB, which walks the pasted
 * items by position and asks DoesDoubleWidthTBFitsInTargetSlot to check the neighbouring slots
 * through IsPrecedingSlotFree and IsSuceedingSlotFree. OnExchangeInit vetoes exchanges by the
 * exclude dictionary, the fail-safe type list and a type-name rule, and ExchangeModule maps a
 * module type attribute to a fixed type name and runs an exchange itself.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ET200SPHA
{
   using System;
   using System.Collections.Generic;
   using Basics.Acf;
   using Basics.Basics;
   using Basics.Basics.Actions;
   using Basics.Contracts;
   using Basics.Meta;
   using Basics.Utilities;
   using Siemens.Automation.CommonServices;

   /// <summary>
   /// This is an ET200S XDD V2 Acf class
   /// </summary>
   [AcfAttribute( XddIDs.AcfET200SPHA)]
   class AcfET200SPHA : AcfSingletonBase
   {
      /// <summary>
      /// Feedback service id
      /// </summary>
      private const string c_FeedbackServiceId = "AcfET200SPHAFeedback";
      /// <summary>
      /// Set in InitAcf and kept so PrepareRemove detaches from the same object; it stays null
      /// until InitAcf runs, which PrepareRemove checks before unsubscribing.
      /// </summary>
      private IBaseActions m_BaseActions;

      /// <summary>
        /// Dictionary mapping the device to modules name whose exchange is not allowed. Eg:-
        ///         "DI 32x24V DC BA" : { "DIQ_BA_1.0".,"DII_BA_1.0"}
        /// </summary>
        private Dictionary<string, List<string>> ExchangeExcludeList = new Dictionary<string, List<string>>() { 
              {"DI 32x24VDC HA", new List<string>() { "ET200SP_HA\\SM_DI\\6DL1131-6BH00-0PH1_1.0" } },
        { "DI 16x24VDC HA", new List<string>() { "ET200SP_HA\\SM_DI\\6DL1131-6BL00-0PH1_1.0" } }
        };
        /// <summary>
        /// Type names that OnExchangeInit treats as fail-safe exchange targets; membership is an
        /// exact, case-sensitive match against the new type's Name.
        /// </summary>
        private List<string> FailsafeCOTs = new List<string>() { "ET200SP_HA\\SM_AI\\MDD_6DL1136-6AA00-0PH1_1.0", 
              "ET200SP_HA\\SM_DO\\MDD_6DL1136-6DA00-0PH1_1.0", 
              "ET200SP_HA\\SM_DI\\MDD_6DL1136-6BA00-0PH1_1.0",
              "ET200SP_HA\\SM_DI\\MDD_6DL1136-6TH00-0PH1_1.0"};
      /// <summary>Creates a new instance of AcfET200SPHA</summary>
      /// <param name="acfInfo">ACF information object</param>
      public AcfET200SPHA(IAcfInfo acfInfo)
         : base(acfInfo)
      {
      }

        /// <summary>Inits the Acf</summary>
        /// <param name="mgr">Acf manager</param>
        public override void InitAcf(IAcfManager mgr)
        {
            if (mgr == null)
            {
                throw new ArgumentNullException("mgr");
            }
            
            base.InitAcf(mgr);
            m_BaseActions = mgr.BaseActions;
            // Each subscription here has a matching removal in PrepareRemove; a handler added
            // without its removal there stays attached after this instance is removed.
            m_BaseActions.CopyInit += CopyInit;
            m_BaseActions.MoveInit += MoveInit;
            m_BaseActions.ExchangeInit += OnExchangeInit;
            // PrepareRemove unregisters by this same method key, so the key must stay identical in
            // both places.
            m_BaseActions.RegisterMethod(Hwcn.Resources.Methods.ExchangeModule, ExchangeModule);
        }

        /// <summary> Initializes copy action</summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event Arguments</param>
        private void CopyInit(object sender, ActionInitEventArgs e)
        {
           // Check-only runs and temporary contexts are skipped, so the validation and its
           // feedback dialog only happen for real copies.
           if (!e.ActionManager.IsCheckOnly && !e.ActionData.CurrentObject.HwcnBasicsFacade.IsTemporaryContext)
           {
              if (e.ActionData == null)
              {
                 return;
              }

              // Unlike MoveInit, copy validates without testing the Child role.
              ValidateDoubleWidthTB(e.ActionData);
           }
        }

        /// <summary> Initializes move action</summary>
        /// <param name="sender">Sender object</param>
        /// <param name="args">Event Arguments</param>
        private void MoveInit(object sender, ActionInitEventArgs args)
        {
            // Same guards as CopyInit: no validation in check-only runs or temporary contexts.
            if (args.ActionManager.IsCheckOnly || args.ActionData.CurrentObject.HwcnBasicsFacade.IsTemporaryContext)
                return;

            // Roles are flags, so the AND tests only the Child bit; an object holding Child
            // together with other roles still gets validated.
            if ((((IPasteActionData)args.ActionData).GetRoles(args.ActionData.CurrentObject) & (ActionObjectRoles.Child)) != 0)
            {
               this.ValidateDoubleWidthTB(args.ActionData);
            }
        }
       /// <summary>
       /// cleanup
       /// </summary>
       /// <param name="acfManager">ACF manager</param>
       public override void PrepareRemove(IAcfManager acfManager)
        {
            // Null when InitAcf never ran, in which case there is nothing to detach.
            if (m_BaseActions != null)
            {
                m_BaseActions.CopyInit -= CopyInit;
                m_BaseActions.MoveInit -= MoveInit;
                m_BaseActions.ExchangeInit -= OnExchangeInit;
                m_BaseActions.UnregisterMethod(Hwcn.Resources.Methods.ExchangeModule);
            }
            base.PrepareRemove();
        }

      /// <summary>
      /// This method will check whether the double width terminal block will be copied on the free slot
      /// </summary>
      /// <param name="data">action data</param>
      private void ValidateDoubleWidthTB(IActionData data)
      {
          IConfigObject configObject = (IConfigObject)data.CurrentObject;
          IConfigBase configBase = configObject.ConfigObject;
         AttributeAccessCode code = new AttributeAccessCode();
         AttributeAccessCode getCode = new AttributeAccessCode();
         // getCode records whether this read succeeded; the check below needs both the value 2 and
         // a successful read before any slot is examined.
         long deviceItemType = ((IConfigObject)configBase).AttributeAccess.GetAnyAttribute<long>(Hwcn.Resources.Attributes.DeviceItemType, getCode);

         // Only paste data carries the item list and roles; other action data leaves without any
         // veto.
         IPasteActionData itemizedActionData = data as IPasteActionData;

         if (itemizedActionData == null)
         {
            return;
         }

         // Starts at 0, so a first item at position 0 ends the method at once, and position 0
         // never reaches the slot checks.
         int currentSlot = 0;
         string deviceTypeName = string.Empty;

         bool isTargetObjectFitToDestination = true;

         if (deviceItemType == 2 && getCode.IsOkay)
         {
            foreach (IActionDataItem item in (itemizedActionData.Items))
            {
               // Convert.ToInt16 throws if the stored position cannot be converted or lies outside
               // the Int16 range.
               int posNumber = Convert.ToInt16(item.CustomArguments[Basics.Resources.Keys.PositionNumber]);

               // Two consecutive items with the same position end the method with return, so no
               // return code is set and nothing is logged; for example positions 3 then 3 stop at
               // the second item.
               if (currentSlot == posNumber)
               {
                  return;
               }
               else
               {
                  currentSlot = posNumber;
               }

               // Only entered for modules, do nothing for placeholders and non-modular parents.
               if (item != null && item.Target != null)
               {
                  // Cast to configObject
                  IConfigObject iconfigObject = item.Target.ConfigObject as IConfigObject;

                  if (iconfigObject != null && currentSlot != 0)
                  {
                     // Recomputed for each item; the odd-slot check below can only turn this
                     // result to false, never back to true.
                     isTargetObjectFitToDestination = DoesDoubleWidthTBFitsInTargetSlot(itemizedActionData, currentSlot);
                     // For an odd slot such as 3, the target's own base-unit type and width
                     // decide: a type containing TB45 with width 2 vetoes, and the
                     // DoubleWidthTerminalBlock flag is set to 0 whether or not it vetoes.
                     if (currentSlot % 2 != 0)
                     {
                        deviceTypeName = iconfigObject.AttributeAccess.GetAnyAttribute<string>(Hwcn.Resources.Attributes.BaseUnitType_Value, code, string.Empty);
                        // The -99 default means a width that cannot be read never equals 2.
                        int deviceItemWidth = iconfigObject.AttributeAccess.GetAnyAttribute<int>(Hwcn.Resources.Attributes.DeviceItemWidth, code, -99);
                        if (deviceTypeName.Contains(Hwcn.Resources.Constants.TB45) && deviceItemWidth == 2)
                        {
                           isTargetObjectFitToDestination = false;
                        }
                        iconfigObject.AttributeAccess.SetAnyAttribute<uint>(Hwcn.Resources.Attributes.DoubleWidthTerminalBlock, 0x0);
                     }
                     // The first item that does not fit stops the loop, so later items are not
                     // checked.
                     if (!isTargetObjectFitToDestination)
                     {
                        break;
                     }
                  }
               }
            }
            // One return code and one log entry cover the whole action, however many items were
            // walked.
            if (!isTargetObjectFitToDestination)
            {
                data.ReturnCode = ActionReturnCode.NoAction;
                data.FeedbackContext.Log(c_FeedbackServiceId, Hwcn.Resources.FeedbackTexts.CC_SLOT_OCCUPIED_BY_DOUBLE_WIDTH_TB, Siemens.Automation.CommonServices.DisplayStrategy.DialogAndLog);
            }            
         }
      }
      /// <summary>
      /// This method will check whether the double width terminal block will be copied on the free slot
      /// </summary>
      /// <param name="actionData">item action data</param>
      /// <param name="targetSlot">slot where item is dragged and dropped</param>
      /// <returns>true if its a free slot</returns>
      private bool DoesDoubleWidthTBFitsInTargetSlot(IItemizedActionData actionData, int targetSlot)
      {
         AttributeAccessCode code = new AttributeAccessCode();
         // A null argument counts as "does not fit".
         if (actionData == null)
         {
            return false;
         }
         IConfigBase data = actionData.CurrentObject;
         bool isFreeSlot = false;

         // Targets below 1 return false. For target 5 the checks look at slot 4 for a double-width
         // block reaching into it and at slot 6 for room for the copied block.
         if (targetSlot >= 1)
         {
            int rowSlotNo = targetSlot - 1;
            int nextSlotNo = targetSlot + 1;

            // A missing parent of the current object makes the target count as not fitting.
            IConfigObject device = NavigationUtilities.GetParent(data);
            if (device == null)
            {
               return false;
            }

            // The container comes from the first item only and supplies the rack number for every
            // item checked; the cast throws if the stored value is not an IConfigObject.
            IConfigObject parent = (IConfigObject)actionData.FirstItem.CustomArguments[Basics.Resources.Keys.Container];

            if (parent == null)
            {
               return false;
            }

            int rackNo = parent.AttributeAccess.GetAnyAttribute<int>(Hwcn.Resources.Attributes.AsRackNumber, code);
            // && short-circuits, so the following slot is only queried when the preceding slot is
            // free.
            isFreeSlot = IsPrecedingSlotFree(device, rackNo, rowSlotNo) && IsSuceedingSlotFree(((IConfigObject)data).ConfigObject,device, rackNo, nextSlotNo);
         }

         return isFreeSlot;
      }

      /// <summary>
      /// This method will check whether the previous adjcent slot is free. 
      /// </summary>
      /// <param name="device">top parent device</param>
      /// <returns>true if its free slot</returns>
      private bool IsPrecedingSlotFree(IConfigObject device, int rackNo, int posNum)
      {
         AttributeAccessCode code = new AttributeAccessCode();
         AttributeAccessCode getCode = new AttributeAccessCode();

         // An empty preceding slot is always free.
         IConfigObject prevModule = NavigationUtilities.GetModuleByRackSlot(device, rackNo, posNum);

         if (prevModule == null)
         {
            return true;
         }
         
         uint isDoubleWidthTerminalBlock = prevModule.AttributeAccess.GetAnyAttribute<uint>(Hwcn.Resources.Attributes.DoubleWidthTerminalBlock, code);
         string baseunitTypevalue = prevModule.AttributeAccess.GetAnyAttribute<string>(Hwcn.Resources.Attributes.BaseUnitType_Value, getCode, string.Empty);
         int deviceItemWidth = prevModule.AttributeAccess.GetAnyAttribute<int>(Hwcn.Resources.Attributes.DeviceItemWidth, getCode, -99);

         // getCode is shared by the type and width reads, so if either read fails the decision
         // falls back to the stored DoubleWidthTerminalBlock flag, which blocks only when it
         // equals 1.
         if(getCode.IsOkay)
         {
            if (baseunitTypevalue.Contains(Hwcn.Resources.Constants.TB45) && deviceItemWidth == 2)
            {
               return false;
            }
         }
         else if (code.IsOkay)
         {
            if (isDoubleWidthTerminalBlock == 1u)
            {
               return false;
            }
         }
         // Reached when no rule blocks, including when every read failed, so unknown data counts
         // as free.
         return true;
      }

      /// <summary>
      /// This method will check whether the next adjcent slot is free for alignment attribute as Right
      /// </summary>
      /// <param name="data">copied IConfigBase</param>
      /// <param name="device">top parent device</param>
      /// <returns>true if its free slot</returns>
      private bool IsSuceedingSlotFree(IConfigObject data,IConfigObject device, int rackNo, int posNum)
      {
         AttributeAccessCode code = new AttributeAccessCode();
         AttributeAccessCode getCode = new AttributeAccessCode();

         // These attributes are read from the copied object itself, not its neighbour: the next
         // slot matters only when the copied object is double width.
         uint isDoubleWidthTerminalBlock = data.AttributeAccess.GetAnyAttribute<uint>(Hwcn.Resources.Attributes.DoubleWidthTerminalBlock, code);
         string baseunitTypevalue = data.AttributeAccess.GetAnyAttribute<string>(Hwcn.Resources.Attributes.BaseUnitType_Value, getCode, string.Empty);
         int deviceItemWidth = data.AttributeAccess.GetAnyAttribute<int>(Hwcn.Resources.Attributes.DeviceItemWidth, getCode, -99);

         if (getCode.IsOkay)
         {
            if (baseunitTypevalue.Contains(Hwcn.Resources.Constants.TB45) && deviceItemWidth == 2)
            {
               // Only a double-width copied object looks at the next slot; an empty slot there is
               // free.
               IConfigObject nextSlotModule = NavigationUtilities.GetModuleByRackSlot(device, rackNo, posNum);

               if (nextSlotModule == null)
               {
                  return true;
               }

               // A next slot held by the same config object as the copied one does not block it;
               // any other module does.
               if (nextSlotModule.ConfigObject.Equals(data.ConfigObject))
               {
                  return true;
               }
               else
               {
                  return false;
               }
            }
         }
         else if (code.IsOkay)
         {
            // Fallback used when the type or width read failed, mirroring IsPrecedingSlotFree with
            // the stored flag value 1.
            if (isDoubleWidthTerminalBlock == 1u)
            {
               IConfigObject nextSlotModule = NavigationUtilities.GetModuleByRackSlot(device, rackNo, posNum);

               if (nextSlotModule == null)
               {
                  return true;
               }

               if (nextSlotModule.ConfigObject.Equals(data.ConfigObject))
               {
                  return true;
               }
               else
               {
                  return false;
               }
            }
         }
         return true;
      }

      /// <summary>
      /// Handles OnExchangeInit Dictionary for exchange control.
      /// </summary>
      /// <param name="sender">Initiator of the event</param>
      /// <param name="args">event args</param>
      private void OnExchangeInit(object sender, ActionInitEventArgs args)
        {
            // The cast throws if the exchange event carries data that is not exchange data.
            IExchangeActionData data = (IExchangeActionData)args.ActionData;
            // Prefers the item in the FutureParent role and falls back to the Exchange role; with
            // neither, no rule applies.
            IActionDataExchangeItem item = data.GetFirstItem(data.CurrentObject, ActionObjectRoles.FutureParent) as IActionDataExchangeItem ?? data.GetFirstItem(data.CurrentObject, ActionObjectRoles.Exchange) as IActionDataExchangeItem;
            if (item == null)
                return;
            Basics.Basics.IConfigBase moduleRef = item.Target;
            IConfigObjectTypeInfo newModuleType = item.ConfigObjectType; 

            string oldModuleTypeName = moduleRef.AttributeAccess.GetAnyAttribute<string>(Hwcn.Resources.Attributes.TypeName, new AttributeAccessCode());

            // No early return follows a match, so the later rules still run; they can also only
            // set NoAction and never clear it.
            if (ExchangeExcludeList.TryGetValue(oldModuleTypeName, out List<string> lstOfModules) && lstOfModules.Contains(newModuleType.Name))
            {
                data.ReturnCode = ActionReturnCode.NoAction;   // disable exchanging of modules mentioned in dictionary
            }
         if (newModuleType != null && moduleRef != null)
         {
            AttributeAccessCode code = new AttributeAccessCode();
            // Defaults to false when the attribute cannot be read, so such a module is treated as
            // having no fail-safe submodule.
            bool isFailSafePresent = ((Basics.Basics.IConfigObject)moduleRef.ConfigObject).AttributeAccess.GetAnyAttribute<bool>(Hwcn.Resources.Attributes.Is_ModuleContainsFailsafeSubmodule, code, false);
            //Allow exchanging to failsafe modules COT only in case of oldmodule is failsafe-capable. 
            if (isFailSafePresent && !FailsafeCOTs.Contains(newModuleType.Name) || !isFailSafePresent && FailsafeCOTs.Contains(newModuleType.Name))
            {
               // A module with a fail-safe submodule may only go to a listed type, and one without
               // may not; for example an old module without one exchanged to a listed type gets
               // NoAction.
               data.ReturnCode = ActionReturnCode.NoAction;
            }
            // For new type names containing 6EW00, old and new names must agree on containing
            // DIDQ; both tests are case-sensitive substring checks.
            if (newModuleType.Name.Contains("6EW00"))
            {
               if ((!moduleRef.ConfigObjectType.Name.Contains("DIDQ") && newModuleType.Name.Contains("DIDQ")) ||
                               (moduleRef.ConfigObjectType.Name.Contains("DIDQ") && !newModuleType.Name.Contains("DIDQ")))
               {
                  data.ReturnCode = ActionReturnCode.NoAction;
               }
            }
         }
      }

      /// <summary> Implementation of exchange module method</summary>
      /// <param name="data">IMethodData</param>
      private void ExchangeModule(IMethodData data)
        {
         if (data != null && data.ConfigObject != null)
         {
            string objectName = string.Empty;
            IConfigBase configbase = data.ConfigObject;
            // The ModuleType attribute selects the target type name from the cases below.
            uint modType = ((IConfigObject)configbase).AttributeAccess.GetAnyAttribute<uint>(Hwcn.Resources.Attributes.ModuleType, new AttributeAccessCode());
            switch (modType)
            {
               case 1:
                  objectName = "ET200SP_HA\\TM\\HA\\MDD_6DL1138-6EA00-0EH1-NSIO_1.1";
                  break;
               case 2:
                  objectName = "ET200SP_HA\\TM\\HA\\MDD_6DL1138-6EA00-0EH1-NSIO_CNT_1.1";
                  break;
               case 3:
                  objectName = "ET200SP_HA\\TM\\HA\\MDD_6DL1138-6EA00-0EH1-NSIO_SPEED_1.1";
                  break;
               case 8:
                  objectName = "ET200SP_HA\\TM\\HA\\MDD_6DL1138-6EC00-0PH1-NSIO_DI_VIB4_1.0";
                  break;
               case 9:
                  objectName = "ET200SP_HA\\TM\\HA\\MDD_6DL1138-6EC00-0PH1-NSIO_DI_VIB8_1.0";
                  break;
               case 10:
                  objectName = "ET200SP_HA\\TM\\HA\\MDD_6DL1138-6EC00-0PH1-NSIO_DI_AI_VIB4_1.0";
                  break;
               case 11:
                  objectName = "ET200SP_HA\\TM\\HA\\MDD_6DL1138-6EC00-0PH1-NSIO_DI_AI_VIB8_1.0";
                  break;
            }
            // Manager and action data both come from the object's facade, and the data is
            // initialised with the default feedback context before the item is added.
            IActionManager actionManager = ((IConfigObject)configbase).ConfigObject.HwcnBasicsFacade.CreateExchangeActionManager();
            IExchangeActionData actionData = ((IConfigObject)configbase).ConfigObject.HwcnBasicsFacade.CreateExchangeActionData();
            actionData.Init(((IConfigObject)configbase).ConfigObject.HwcnBasicsFacade.FeedbackService.DefaultContext);
            // The target type info is looked up by objectName and paired with the object being
            // exchanged.
            actionData.AddItemToExchange(configbase, HwcnBasicsFacade.HwcnMetaService.GetConfigObjectTypeInfo(objectName, new Siemens.Automation.Basics.DlcVersion(-1, -1, -1, -1)));            
            // The exchange runs right away within this method call.
            actionManager.Execute(actionData);
         }
      }
   }
}
