/*
 * Marks an exchange of the interface module as ChangeUnnecessary when the firmware version of the
 * exchange item's target object is higher than the FwVersion of the item's config object type.
 * InitAcf subscribes OnExchangeInit to the manager's ExchangeInit action and PrepareRemove
 * unsubscribes it, so InitAcf must run first for the check to happen. The handler compares major
 * and then minor versions. Every other outcome leaves the return code as it was.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Acf;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ET200SPHA_IM
{

    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Basics.Meta;

    /// <summary>
    /// Acf for configuration of the ET200SP HA interface module
    /// </summary>
    [Acf("AcfET200SPHAInterfaceModule",20,0,0,0)]
    internal class AcfET200SPHAInterfaceModule : AcfSingletonBase
    {
        private IBaseActions m_BaseActions;

        /// <summary>
        /// Config object types whose names are listed here are left out of the firmware check
        /// entirely.
        /// </summary>
        private List<string> SmartPlusCOT = new List<string> { "ET200SP_HA\\HM_PN\\MDD_SmartPlus_6DL1_155_6AU00_0PM0_V1_2" };
        #region CTor

        public AcfET200SPHAInterfaceModule(IAcfInfo acfInfo):base(acfInfo)
        {
        }
        #endregion


        #region IAcf Members

        public override void InitAcf(IAcfManager mgr)
        {
            if (mgr == null)
            {
                throw new ArgumentNullException("mgr");
            }

            base.InitAcf(mgr);

            // m_BaseActions is kept so that PrepareRemove can detach from the same action object.
            m_BaseActions = mgr.BaseActions;
            m_BaseActions.ExchangeInit += new ActionInitEventHandler(OnExchangeInit);
        }

        /// <summary>
        /// Final call before Acf is removed
        /// </summary>
        /// <param name="acfManager">Instance of Acf Manager</param>
        public override void PrepareRemove(IAcfManager acfManager)
        {
            if (m_BaseActions != null)
            {
                // A new delegate over the same method and instance compares equal, so this removes
                // the handler added in InitAcf.
                m_BaseActions.ExchangeInit -= new ActionInitEventHandler(OnExchangeInit);
            }

            base.PrepareRemove();
        }
        #endregion

        /// <summary>
        /// Firmware version check
        /// </summary>
        private void OnExchangeInit(object sender, ActionInitEventArgs args)
        {
            // Any missing piece along the way ends the check silently and leaves the return code
            // untouched.
            if (args == null)
            {
                return;
            }

            IExchangeActionData exchangeActionData = args.ActionData as IExchangeActionData;
            if (exchangeActionData == null)
            {
                return;
            }

            // The item in the current-parent role is used first; the item in the other-parent role
            // is the fallback.
            IActionDataExchangeItem checkItem = exchangeActionData.GetFirstItem(exchangeActionData.CurrentObject, ActionObjectRoles.CurrentParent) as IActionDataExchangeItem
                                                        ?? exchangeActionData.GetFirstItem(exchangeActionData.CurrentObject, ActionObjectRoles.OtherParent) as IActionDataExchangeItem;
            if (checkItem == null)
            {
                return;
            }

            IConfigBase checkConfigObject = checkItem.Target;
            IConfigObjectTypeInfo currentItemType = checkItem.ConfigObjectType;
            if (SmartPlusCOT.Contains(currentItemType.Name))  
            {
                return;  
            }

            // An empty string, passed as the fallback here, or an empty type attribute both end
            // the check below.
            string fwVersion = checkConfigObject.ConfigObject.AttributeAccess.GetAnyAttribute("FwVersion", new AttributeAccessCode(), string.Empty);
            string sourcefwVersion = currentItemType.GetTypeAttribute("FwVersion").Value;


            if (string.IsNullOrEmpty(fwVersion) || string.IsNullOrEmpty(sourcefwVersion))
            {
                return;
            }

            int fwMajorVersion;
            int fwMinorVersion;

            Siemens.Welrator.HwConfiguration.Basics.Utilities.AttributeUtilities.ParseFwVersion(fwVersion, out fwMajorVersion,out fwMinorVersion);

            int sourcefwMajorVersion;
            int sourcefwMinorVersion;
            Siemens.Welrator.HwConfiguration.Basics.Utilities.AttributeUtilities.ParseFwVersion(sourcefwVersion, out sourcefwMajorVersion, out sourcefwMinorVersion);

            // Example: 2.1 against 2.0, or 3.0 against 2.5, gives ChangeUnnecessary; equal
            // versions, or 1.9 against 2.0, change nothing.
            if ((fwMajorVersion > sourcefwMajorVersion) || ((fwMajorVersion == sourcefwMajorVersion) && (fwMinorVersion > sourcefwMinorVersion)))
            {
                exchangeActionData.ReturnCode = ActionReturnCode.ChangeUnnecessary;

            }
        }
    }
}
