/*
 * Attaches add-on behaviour to a hardware configuration object's action layer and checks the slot
 * layout of the modules in its device. InitAcf stores the manager and its configuration object,
 * then registers an edit step, a print-anchor handler, a consistency check and a
 * master-system-connection handler; PrepareRemove takes those registrations back off. The handlers
 * rely on the static checker class, which reads attributes and links from the configuration object
 * and from the first device it navigates to. Every handler and PrepareRemove depend on InitAcf
 * having run with a non-null manager, because that is where both fields are filled.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;
using System.Collections;

using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ET200MReplaceModules
{
    [AcfAttribute("AcfET200MReplaceModules", 1, 0, 0, 0)]
    public class AcfET200MReplaceModules : AcfBase
    {
        //Holds the Config Object data

        private IConfigBase m_ConfigObject;
        /// <summary>
        /// Set only in InitAcf; PrepareRemove casts it to IConfigObject to reach the action layer
        /// it unregisters from.
        /// </summary>
        private IAcfManager m_AcfManager;

        public IConfigBase ConfigObject
        {
            get { return m_ConfigObject; }
        }

       /// <summary>
       /// Protected, so instances come only through the add-on info passed to the base constructor.
       /// </summary>
       protected AcfET200MReplaceModules(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        public override void InitAcf(IAcfManager mgr)
        {
            // With a null manager nothing is stored or registered, so the fields stay null and the
            // handlers are never hooked.
            if (mgr != null)
            {
                // Base class method must always be called first
                base.InitAcf(mgr);
                m_AcfManager = mgr;
                m_ConfigObject = mgr.ConfigObject;
                // Get action layer interface
                IBaseActions actions = mgr.ConfigObject.BaseActions;
                if (actions != null)
                {
                    // Both the standalone and the embedded property-page edit modes get the same
                    // EditInit hook.
                    string[] tables = new string[]{EditModeValue.PropertyPage, EditModeValue.EmbeddedPropertyPage}; 
                    // complete action registration
                    m_ConfigObject.BaseActions.RegisterForEditAction(tables, EditInit);
                    // All three multicast handlers use 5000, and PrepareRemove passes the same
                    // value back for the two it unregisters as multicast methods.
                    actions.RegisterMulticastMethod(PredefinedMethodNames.ProcessPrintAnchor, 5000, ProcessPrintAnchor);

                    actions.RegisterMulticastMethod(PredefinedMethodNames.CheckConsistency, 5000, MethodConsistencyCheck);
                
                    actions.RegisterMulticastMethod(PredefinedMethodNames.MastersystemConnectionChanged, 5000, OnMasterSystemConnectionChanged); 
                }
            }
        }
        
        private void ProcessPrintAnchor(IMethodData methodData)
        {
            AttributeAccessCode accezzCode = new AttributeAccessCode();
            // The value itself is not used further; only whether the read succeeded, via
            // accezzCode.IsOkay, decides later steps.
            uint dpVersion = ConfigObject.AttributeAccess.GetAnyAttribute<uint>(AttributeNames.DPVersionRunning, accezzCode, 99u);
            
            
            IActionDataPrintItem actionItem = methodData.Arguments[ET200MReplaceModuleConstants.PrintActionItem] as IActionDataPrintItem;
            IPrintingSection section = methodData.Arguments[ET200MReplaceModuleConstants.PrintSection] as IPrintingSection;
            string anchorId = methodData.Arguments[ET200MReplaceModuleConstants.AnchorId] as string;
            
            // Return if no Section available or if the Anchor is not for this Acf
            if (section == null || anchorId == null || !anchorId.Equals("ET200MReplaceModulesMenu_Print"))
                return;

            ET200MReplaceModulePrintController _printController = new ET200MReplaceModulePrintController(m_ConfigObject);
            
            // Printing happens when the object has a master or the DPVersionRunning read
            // succeeded; the same success flag is handed to the print controller.
            if (NavigationUtilities.GetMaster(m_ConfigObject) != null || accezzCode.IsOkay)
            {
                // The section is replaced by a new "SlaveConfiguration" subsection with a
                // translated title, so the controller writes into that subsection rather than the
                // caller's section.
                section = section.AddSubSection("SlaveConfiguration", GetMultiLangauageString("Txt_slaveConfiguration"), 1, PrintingSectionStyle.Blocktext, 100, actionItem);
                _printController.Print(actionItem, section, accezzCode.IsOkay);
          
            }
        }
        /// <summary>
        /// Undoes InitAcf's registrations and returns early without change when the manager has no
        /// action layer.
        /// </summary>
        public override void PrepareRemove()
        {
            

            IBaseActions actions = null;
            actions = ((IConfigObject)m_AcfManager).BaseActions;
            if (actions == null)
                return;
            string[] tables = new string[] { EditModeValue.PropertyPage, EditModeValue.EmbeddedPropertyPage }; 
            // complete action registration
            m_ConfigObject.BaseActions.UnregisterForEditAction(tables, EditInit);
            ConfigObject.BaseActions.UnregisterMethod(PredefinedMethodNames.ProcessPrintAnchor);
            
            // Passes the same method name, 5000 and handler that InitAcf registered with.
            actions.UnregisterMulticastMethod(PredefinedMethodNames.CheckConsistency, 5000, MethodConsistencyCheck);
                
            actions.UnregisterMulticastMethod(PredefinedMethodNames.MastersystemConnectionChanged, 5000, OnMasterSystemConnectionChanged);
              
        }

        #region Edit methods

        private void EditInit( object sender, ActionInitEventArgs eventArgs )
        {
            // Defers the real work to EditPrepare, which runs at step 1000 of the edit action.
            eventArgs.ActionManager.RegisterForStep( 1000, EditPrepare);
        }

        private void EditPrepare(int sequenceNumber, IActionData data )
        {
            IEditActionData editActionData = data as IEditActionData;
            // Actions that are not edit actions are ignored.
            if (editActionData == null)
                return;
           
            if (editActionData.EditMode == EditModeValue.EmbeddedPropertyPage || editActionData.EditMode == EditModeValue.PropertyPage)
            {
                // Only the title string differs: "Module parameters" when the checker returns
                // true, "Module parameters disabled" when it returns false.
                if (ET200MReplaceModulesConsistencyChecker.IsDisableSlaveParamBitSet(ConfigObject))
                {
                    new ET200MReplaceModulesDialogController(this, "Module parameters").Initialize(editActionData);
                }
                else
                {
                    new ET200MReplaceModulesDialogController(this, "Module parameters disabled").Initialize(editActionData);
                }
                
            }

           
        }
        #endregion

        #region Consistency check methods

        private void MethodConsistencyCheck(IMethodData methodData)
        {
            // Both checks receive the same cast data and run in this order, the general check
            // first and then the slot-layout check.
            ICheckConsistencyMethodData checkConsistencyMethodData = methodData as ICheckConsistencyMethodData;
            CheckConsistency(checkConsistencyMethodData);
            CheckConsistencyForSpecialModule(checkConsistencyMethodData);
        }

        /// <summary>
        /// Logs up to two messages against the checked module when the PullPlugAlarm attribute is
        /// on, and always ends by setting the Ok return code.
        /// </summary>
        private void CheckConsistency(ICheckConsistencyMethodData data)
        {
            // module who is it for.
            IConfigBase errorModule = data.ConfigObject;
            // Modules whose subtype matches the IfDPPAOrYLINK test skip both messages but still
            // get the Ok return code below.
            if (!IfDPPAOrYLINK(errorModule))
            {
                // False when any device item above position 3 has a DataCheckArwb of zero; see
                // IsDataCheckArwbPresent.
                bool dpm_isDatabyteRoutePresent = ET200MReplaceModulesConsistencyChecker.IsDataCheckArwbPresent(m_ConfigObject);
                bool dpm_arePotMissingConfigOrStationFailuresDisabled = ET200MReplaceModulesConsistencyChecker.IsDisableSlaveParamBitSet(m_ConfigObject);

                if (ET200MReplaceModulesConsistencyChecker.IsEnabled(m_ConfigObject))
                {
                    if (!dpm_isDatabyteRoutePresent)
                        data.Log(errorModule, ET200MReplaceModuleConstants.ReplaceModulesFeedbackService, DialogResourceNames.CC_ACFREPLACEMODULESERROR1,
                            new MessageCellParameters(null, null), string.Empty);
                    
                    // Logged when IsDisableSlaveParamBitSet returns false, for example when the
                    // master's DisableSlaveParam has bit 0 set.
                    if (!dpm_arePotMissingConfigOrStationFailuresDisabled)
                        data.Log(errorModule, ET200MReplaceModuleConstants.ReplaceModulesFeedbackService, DialogResourceNames.CC_ACFREPLACEMODULESERROR2,
                            new MessageCellParameters(null, null), string.Empty);
                    
                }
            }
            data.SetReturnCode(data.ConfigObject,ActionReturnCode.Ok);
        }

        private bool IfDPPAOrYLINK(IConfigBase module)
        {
            // The subtype string is compared case-insensitively against a single value, so only
            // "Link.DpPa.Module" returns true.
            string module_SubType = Subtype.Get(module).ToString();
            if (string.Compare(module_SubType, "Link.DpPa.Module", StringComparison.InvariantCultureIgnoreCase) == 0)
                return true;

            return false;
        }

        /// <summary>
        /// Flags a listed module, as returned by IsSpecialModule, that directly follows an unlisted
        /// filled slot at an odd offset from the start of its run. Runs only while PullPlugAlarm is
        /// on.
        /// </summary>
        private void CheckConsistencyForSpecialModule(ICheckConsistencyMethodData data)
        {
            if (ET200MReplaceModulesConsistencyChecker.IsEnabled(m_ConfigObject))
            {
                AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
                int dpVersionRunning = m_ConfigObject.AttributeAccess.GetAnyAttribute<int>(
                    AttributeNames.DPVersionRunning, attributeAccessCode, -99);
                    
                // The scan starts at slot 4 when DPVersionRunning can be read and at slot 1
                // otherwise; firstSlot marks where the current run of unlisted slots began.
                int currentSlot = attributeAccessCode.IsOkay ? 4 : 1;
                int firstSlot = currentSlot;

                int lastFilledSlot = ET200MReplaceModulesConsistencyChecker.LastSlotFilled(m_ConfigObject);
                IList<int> specialModuleList = ET200MReplaceModulesConsistencyChecker.IsSpecialModule(m_ConfigObject);

                for (; currentSlot <= lastFilledSlot; currentSlot++)
                {
                    // Only the first listed slot after an unlisted one is tested, so a listed
                    // module next to another listed module is never flagged.
                    if ((specialModuleList.Contains(currentSlot) && !specialModuleList.Contains(currentSlot - 1)))
                    {
                        IConfigObject previousSlotModule = ET200MReplaceModulesConsistencyChecker.GetModuleBySlot(m_ConfigObject, currentSlot - 1);
                        IConfigObject currentSlotModule = ET200MReplaceModulesConsistencyChecker.GetModuleBySlot(m_ConfigObject, currentSlot);
                        // For example, with firstSlot 4, listed slot 5 and filled slot 4: 5 - 4 =
                        // 1 is odd, so an error is logged. A listed slot 6 after unlisted slots 4
                        // and 5 gives 2, which is even, so nothing is logged. Both neighbouring
                        // slots must hold a module.
                        if ((((currentSlot - firstSlot) % 2 == 1)) && (previousSlotModule != null && currentSlotModule != null))
                        {
                            SetCheckConsistencyMessage(data, currentSlotModule.ConfigObject, DialogResourceNames.CC_ACFREPLACEMODULESERROR3, currentSlot);
                            
                        }
                    }
                    if (specialModuleList.Contains(currentSlot))
                    {
                        // Each listed slot starts a new run at the next slot, so later offsets are
                        // measured from there.
                        firstSlot = currentSlot + 1;
                    }
                }
            }
        }

        private void OnMasterSystemConnectionChanged(IMethodData methodData)
        {
            
            
            
            // The refresh is requested only when the checker returns true after the connection
            // change.
            if (ET200MReplaceModulesConsistencyChecker.IsDisableSlaveParamBitSet(ConfigObject))
            {
                // A fresh method-data object named "RefreshReplaceModule" is dispatched through
                // this object's own action layer, so whatever is registered under that name
                // handles it.
                IMethodData confStateRefreshMethodData = methodData.ConfigObject.HwcnBasicsFacade.CreateMethodData();
                confStateRefreshMethodData.Name = "RefreshReplaceModule";

                ConfigObject.BaseActions.CallMethod(confStateRefreshMethodData);
            }

        }
        #endregion

        #region Private helper methods

        protected void SetCheckConsistencyMessage(ICheckConsistencyMethodData data, IConfigBase errorModule, string messageId, params object[] parameters)
        {
            object[] preparedParameters = {AttributeUtilities.GetName(base.AcfManager.ConfigObject)};

            if (parameters != null)
            {
                int oldLength = preparedParameters.Length;
                Array.Resize(ref preparedParameters, oldLength + parameters.Length);
                parameters.CopyTo(preparedParameters, oldLength);
            }

            // When no module is given, the message is logged against the add-on manager's
            // configuration object. Only the caller's parameters go into the message cells.
            if (data != null)
                data.Log(errorModule==null? base.AcfManager.ConfigObject:errorModule, ET200MReplaceModuleConstants.ReplaceModulesFeedbackService, messageId, new MessageCellParameters(null, parameters), null);

            
        }
        
        /// <summary>
        /// Get Translated Resource String.
        /// </summary>
        /// <param name="resourceId">The resourece ID.</param>
        /// <returns>The translated string.</returns>
        private string GetMultiLangauageString(string resourceId)
        {
            // The resource ID is looked up in DialogResource and turned into a string through
            // ToString.
            return new MultiLanguageString(resourceId, typeof(DialogResource)).ToString();
        }

        #endregion
    }

    /// <summary>
    /// Stateless helpers that read attributes and links from a head module, its master and the
    /// first device reachable through the "LinkNavigator" link.
    /// </summary>
    public static class ET200MReplaceModulesConsistencyChecker
    {
        const int DisableSlaveParam_PullPlugAlarm = 0x00000001;
        const int DPVersion_S7 = 1;
        const int DPVersion_V1 = 2;

        public static bool IsEnabled(IConfigBase configObject)
        {
            IConfigBase configBase = configObject as IConfigBase;
            if (configBase != null)
            {
                AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
                // A missing or unreadable PullPlugAlarm counts as off through the false default.
                return configBase.AttributeAccess.GetAnyAttribute<bool>(AttributeNames.PullPlugAlarm, attributeAccessCode, false);
            }

            return false;
        }

        public static bool IsDisableSlaveParamBitSet(IConfigBase configObject)
        {
            if (configObject == null)
                return false;

            IConfigBase configBase = configObject as IConfigBase;
            if (configBase != null)
            {
                AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
                bool result;
                uint dpVersionRunning = 0;
                Subtype subType = Subtype.Get(configBase);
                // DPVersionRunning is read only for subtypes that are both IM and Profibus; any
                // other subtype keeps 0 and so falls through to the Profinet test.
                if (subType.IM && subType.Profibus)
                {
                    dpVersionRunning = configBase.AttributeAccess.GetAnyAttribute<uint>(AttributeNames.DPVersionRunning, attributeAccessCode, 0);
                    bool accessCode = attributeAccessCode.IsOkay;
                    // Reset clears the access code so the later DisableSlaveParam read starts from
                    // a fresh status.
                    attributeAccessCode.Reset();
                }
                // True when either of the two lowest bits is set; for example, 2, 1 and 3 all
                // enter this branch, and 0 or 4 do not.
                if (((dpVersionRunning & 2) == 2) || ((dpVersionRunning & 1) == 1))
                {
                    IConfigObject linkedObject = configObject.LinkAccess.GetLinkedObject("HeadModuleToMastersystem");
                    if (linkedObject != null)
                    {
                        uint disableSlaveParam = NavigationUtilities.GetMaster(configObject).AttributeAccess.GetAnyAttribute<uint>(AttributeNames.DisableSlaveParam, attributeAccessCode, 0);

                        // The result is inverted from the bit: DisableSlaveParam 1 gives false, 0
                        // or 2 gives true. A missing value defaults to 0, which gives true.
                        if ((disableSlaveParam & 1)==1)
                        {
                            result = false;
                        }
                        else
                        {
                            result = true;
                        }
                    }
                    else
                    {
                        // Without a "HeadModuleToMastersystem" link the result is false, whatever
                        // the version bits are.
                        result = false;
                    }
                }
                else if (subType.Profinet)
                {
                    // A Profinet subtype that did not take the version branch always gives true.
                    result = true;
                }
                else
                {
                    result = false;
                }
                
                
                return result;
            }

            return false;
        }

        public static bool IsDataCheckArwbPresent(IConfigBase configObject)
        {
            IConfigBase configBase = configObject as IConfigBase;
            if (configBase != null)
            {
                bool isPresent = true;
                
                // Only the first device in the navigated collection is examined.
                IBaseConfigObjectCollection HomeStations = (IBaseConfigObjectCollection)configBase.LinkAccess.GetObjects("LinkNavigator", "GetDeviceStatic");
                IConfigObject first = HomeStations[0];
                IEnumerable DeviceItems = (IEnumerable)first.LinkAccess.GetObjects("LinkNavigator", "GetDeviceItemsStatic");

                foreach (IConfigObject child in DeviceItems)
                {
                    AttributeAccessCode accezzCode = new AttributeAccessCode();

                    int positionNumber = child.AttributeAccess.GetAnyAttribute<int>(AttributeNames.PositionNumber, accezzCode, 0);
                    // The access code is reset so a failed position read does not carry over into
                    // the DataCheckArwb read.
                    accezzCode.Reset();
                    // Positions 1 to 3 are skipped. An unreadable DataCheckArwb defaults to 0 and
                    // so counts as missing, and the first such item ends the loop with false. With
                    // no qualifying items the result stays true.
                    if (((positionNumber > 3) && child.AttributeAccess.GetAnyAttribute<uint>(AttributeNames.DataCheckArwb, accezzCode, 0) == (uint)0))
                    {
                        isPresent = false;
                        break;
                    }
                }
                return isPresent;
            }

            return false;
        }

        internal static IConfigObject GetModuleBySlot(IConfigBase headModule, int slot)
        {
            if (headModule == null)
            {
                return null;
            }

            // The parent link gives the station searched for the module, and the container's
            // PositionNumber gives the rack number, which is -1 when unreadable.
            IConfigBase homeStation = headModule.LinkAccess.GetLinkedObject((int)CoreObject.Parent);
            IConfigBase master = headModule.LinkAccess.GetLinkedObject((int)BaseDeviceItemData.Container);
            AttributeAccessCode accessor = new AttributeAccessCode();
            int rackNo = master.AttributeAccess.GetAnyAttribute<int>(AttributeNames.PositionNumber, accessor, -1);

            return NavigationUtilities.GetModuleByRackSlot(homeStation, rackNo, slot);
        }

        /// <summary>
        /// Returns the highest position number up to 15 among the device items, or 0 if there are
        /// none. For example, positions 0, 2, 4, 7 and 18 give 7.
        /// </summary>
        internal static int LastSlotFilled(IConfigBase headModule)
        {
            if (headModule == null)
            {
                return 0;
            }

            int lastSlot = 0;
            int lastMinSlot = 15;

            IBaseConfigObjectCollection HomeStations = (IBaseConfigObjectCollection)headModule.LinkAccess.GetObjects("LinkNavigator", "GetDeviceStatic");
            IConfigObject first = HomeStations[0];
            IEnumerable DeviceItems = (IEnumerable)first.LinkAccess.GetObjects("LinkNavigator", "GetDeviceItemsStatic");


            foreach (IConfigObject child in DeviceItems)
            {
                AttributeAccessCode accezzCode = new AttributeAccessCode();

                // An item whose position cannot be read counts as position 2.
                int slt = child.AttributeAccess.GetAnyAttribute<int>(AttributeNames.PositionNumber, accezzCode, 2);
                if (slt > lastSlot && slt <= lastMinSlot)
                {
                    lastSlot = slt;
                }
            }
            return lastSlot;
        }

        /// <summary>
        /// Despite its name, this returns the positions of device items whose order number is in
        /// FillList; it is empty for a null head module or when no item matches.
        /// </summary>
        internal static IList<int> IsSpecialModule(IConfigBase headModule)
        {
            IList<int> slt = new List<int>();
            if (headModule == null)
            {
                return slt;
            }
            IList<string> order = FillList();

            IBaseConfigObjectCollection HomeStations = (IBaseConfigObjectCollection)headModule.LinkAccess.GetObjects("LinkNavigator", "GetDeviceStatic");
            IConfigObject first = HomeStations[0];
            IEnumerable DeviceItems = (IEnumerable)first.LinkAccess.GetObjects("LinkNavigator", "GetDeviceItemsStatic");

            foreach (IConfigObject child in DeviceItems)
            {
                AttributeAccessCode accezzCode = new AttributeAccessCode();

                string module = child.AttributeAccess.GetAnyAttribute<string>(AttributeNames.OrderNumber, accezzCode, string.Empty);
                accezzCode.Reset();
                // Matching is exact string equality through List.Contains, so spacing and case
                // must match the listed entries.
                if (order.Contains(module))
                {
                    // An unreadable position is added as 2.
                    int position = child.AttributeAccess.GetAnyAttribute<int>(AttributeNames.PositionNumber, accezzCode, 2);
                    slt.Add(position);
                }
            }
            return slt;
        }

        /// <summary>
        /// Memeber method to give a list of order numbers.
        /// </summary>
        /// <returns>return the lits of order number.</returns>
        private static IList<string> FillList()
        {
            // A new list is built on every call; IsSpecialModule matches each device item's
            // OrderNumber against these entries.
            List<string> orderList = new List<string>();
            orderList.Add("6ES7 350-2AH00-0AE0");
            orderList.Add("6ES7 350-2AH01-0AE0");
            orderList.Add("6ES7 351-1AH01-0AE0");
            orderList.Add("6ES7 351-1AH02-0AE0");
            orderList.Add("6ES7 352-1AH01-0AE0");
            orderList.Add("6ES7 352-1AH02-0AE0");
            orderList.Add("6ES7 322-1FL00-0AA0");
            orderList.Add("6ES7 355-0VH10-0AE0");
            orderList.Add("6ES7 355-1VH10-0AE0");
            orderList.Add("6ES7 355-2CH00-0AE0");
            orderList.Add("6ES7 355-2SH00-0AE0");
            orderList.Add("6ES7 326-1BK01-0AB0");
            orderList.Add("6ES7 326-1BK02-0AB0");
            orderList.Add("6ES7 326-1RF00-0AB0");
            orderList.Add("6ES7 326-1RF01-0AB0");
            orderList.Add("6ES7 326-2BF01-0AB0");
            orderList.Add("6ES7 326-2BF40-0AB0");
            orderList.Add("6ES7 326-2BF41-0AB0");
            orderList.Add("6ES7 336-1HE00-0AB0");
            orderList.Add("7MH4 900-2AA01");
            orderList.Add("7MH4 900-3AA01");
            orderList.Add("7ME4 120-2DH21-0EA0");

            return (orderList);
        }
    }
    
}
