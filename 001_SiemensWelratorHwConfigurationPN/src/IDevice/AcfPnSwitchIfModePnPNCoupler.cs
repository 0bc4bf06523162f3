/*
 * Implements the PN/PN coupler variant of the interface switch mode, where most hooks inherited
 * from AcfPnSwitchIFModeBase have empty bodies. EditPrepare handles two edit modes. For property
 * pages it builds a device dialog controller and a PnIrtIFDecentralPvc, but only when the object's
 * operating mode is PN/PN coupler or PN/CPF coupler. For selected properties it asks a
 * PnIrtIFDecentralPvc for adapters by name. FinalizeUploadImportMigration adds a computed
 * PnUpdateTime attribute read through GetHandlerUpdateTime, which derives the value from the IO
 * device's first frame data, and then has SdbUtility generate a new PN AR UUID.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Core;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.IFacade.Constants;
using Siemens.Welrator.HwConfiguration.Basics.IFacade.ObjectArea;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNAcfs.IO_Projecting;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    /// <summary>
    /// Overrides the base switch-mode hooks, mostly with empty bodies, and adds edit and finalize
    /// handling for the coupler modes.
    /// </summary>
    [Acf("AcfPnSwitchIFModePnPnCoupler", 10, 5, 0, 0)]
    public class AcfPnSwitchIFModePnPnCoupler : AcfPnSwitchIFModeBase
    {
        /// <summary>
        /// Multiplier in GetHandlerUpdateTime: for example a send clock factor of 32 and a
        /// reduction ratio of 1 give 32 * 1 * 31.25 = 1000.
        /// </summary>
        private const float m_PnTimeBase = 31.25f;
        /// <summary>
        /// Property group id given to both PnIrtIFDecentralPvc constructions in EditPrepare, so
        /// both edit paths address the same settings group.
        /// </summary>
        private const string s_TreeNodeIdRealtimeSettings = "IDeviceRealTimeSettings_Anchor";

        public AcfPnSwitchIFModePnPnCoupler(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        public override void InitAcf(IAcfManager mgr)
        {
            // The null check comes before the base call, so base initialization never runs with a
            // null manager.
            if (mgr == null)
            {
                throw new ArgumentNullException("mgr");
            }

            base.InitAcf(mgr);
        }

        public override void PrepareRemove(IAcfManager mgr)
        {
            base.PrepareRemove(mgr);
        }

        /// <summary>
        /// RefreshOperatingMode, RegisterAcfsLoaded and ChangeOperatingMode have empty bodies and
        /// do not call the base, so the base versions are not run for this mode.
        /// </summary>
        protected override void RefreshOperatingMode(IConfigBase interfaceSubmodule)
        {
        }
        protected override void RegisterAcfsLoaded(IAcfManager mgr)
        {
        }

        protected override void ChangeOperatingMode(PnIoOperatingMode newOperatingMode,
            PnIoOperatingMode oldOperatingMode, List<PnIoOperatingMode> supportedOperatingModes,
            IConfigBase interfaceSubmodule, bool createdDuringUndo)
        {
        }

        /// <summary>
        /// Returns without setting Handled when data is null or is not IEditActionData, which
        /// leaves the action to other handlers.
        /// </summary>
        protected override void EditPrepare(int sequenceNumber, IActionData data)
        {
            if (data == null)
            {
                return;
            }

            IEditActionData action = data as IEditActionData;
            if (action == null)
            {
                return;
            }

            IList<string> propertyGroupNames = new List<string> { s_TreeNodeIdRealtimeSettings };

            // Both the embedded and the standalone property page take the dialog path;
            // "SelectedProperties" builds single adapters instead, and any other edit mode does
            // nothing.
            if (action.EditMode == "EmbeddedPropertyPage" ||
                action.EditMode == "PropertyPage")
            {
                IServiceProvider workingContextProvider = (IServiceProvider)action.CustomArguments["WorkingContextProvider"];
                PnIoOperatingMode operatingMode = AttributeUtilities.GetOperatingMode((IConfigObject)data.CurrentObject);

                if (operatingMode == PnIoOperatingMode.PnIoOperatingModePnPnCoupler || operatingMode == PnIoOperatingMode.PnIoOperatingModePnCpfCoupler)
                {
                    PnVirtualDeviceDialogController deviceController = new PnVirtualDeviceDialogController(data.CurrentObject, workingContextProvider);
                    // The `as bool?` cast yields null for a non-bool entry, and GetValueOrDefault
                    // then turns that into false, so the controller is editable unless a true
                    // value is passed.
                    deviceController.IsEnvironmentalReadOnly = (action.CustomArguments["ReadOnly"] as bool?).GetValueOrDefault();
                    PnIrtIFDecentralPvc rt = new PnIrtIFDecentralPvc(workingContextProvider, data.CurrentObject, s_iDeviceDialogName, propertyGroupNames);
                    deviceController.Initialize(action);
                    rt.Initialize(action);
                    // Handled is set only in the two coupler modes; in any other operating mode
                    // the action is left unhandled even on a property page.
                    action.Handled = true;
                }
            }
            else if (action.EditMode == "SelectedProperties")
            {
                IConfigBase configObject = data.CurrentObject;
                IActionDataEditItem actionItemData = action.GetFirstItem(configObject, ActionObjectRoles.SubjectObject) as IActionDataEditItem;

                PropertyAdapterBase adapter = null;
                // Built without a service provider and with a fixed dialog name, because only its
                // adapter factory methods are used here.
                PnIrtIFDecentralPvc rt = new PnIrtIFDecentralPvc(null, configObject, "PN_Device_Dialog", propertyGroupNames);

                // Names not listed below leave no adapter, so nothing is offered for that name.
                foreach (string name in actionItemData.AdapterNames)
                {
                    // The reset on each pass keeps an adapter made for an earlier name from being
                    // added again for a later, unmatched name.
                    adapter = null;
                    if (name == "RtClassRtRadioButton")
                    {
                        adapter = rt.CreateAdapterRtClassRtRadioButton();
                    }
                    else if (name == "RtClassIrtRadioButton")
                    {
                        adapter = rt.CreateAdapterRtClassIrtRadioButton();
                    }
                    else if (name == "SyncRoleComboBox")
                    {
                        adapter = rt.CreateAdapterSyncRoleComboBox();
                    }

                    if (adapter != null)
                    {
                        actionItemData.TryAddPropertyAdapter(adapter);
                    }
                }
            }
        }

        /// <summary>
        /// PrintMain and ProcessExchangeAction below are also left empty without a base call.
        /// </summary>
        protected override void PrintMain(int step, IActionData data)
        {
        }

        protected override void FinalizeUploadImportMigration(int step, IActionData data)
        {
            // A null action returns before the base finalization, so no step runs at all.
            if (data == null)
            {
                return;
            }

            base.FinalizeUploadImportMigration(step, data);

            // The object is reached through IConfigObject.ConfigObject. The added PnUpdateTime has
            // a getter and no setter, so its value is computed on every read rather than stored.
            IConfigBase configBase = ((IConfigObject)data.CurrentObject).ConfigObject;

            ((IConfigObject)configBase).AttributeAccess.AddAnyAttribute<long>("PnUpdateTime", GetHandlerUpdateTime, null);

            // Runs after the attribute registration, once per finalize call.
            SdbUtility.GenerateNewPnArUuid(((IConfigObject)configBase));
        }

        protected override void ProcessExchangeAction(IExchangeActionData exchangeActionData, IActionManager exchangeActionManager)
        {
        }

        /// <summary>
        /// Returns 0 when the IO device cannot be found or has no frame data. Otherwise it uses
        /// only the first frame data entry.
        /// </summary>
        private long GetHandlerUpdateTime(IConfigObject configAttributes, IAttributeProperties attributeProperties,
            AttributeAccessCode accessCode, long defaultValue)
        {
            long value = 0;
            ICoreObject ioDeviceCo = NavigationUtilities.GetIODevice(configAttributes.ConfigObject.CoreObject);
            List<IPnFrameData> data1 = null;

            if (ioDeviceCo != null)
            {
                data1 = NavigationUtilities.GetPnFrameDataListOfIODevice((IConfigObject)ioDeviceCo.GetConfigObject(), false);
            }

            if (data1 != null && data1.Count > 0)
            {
                // The product is computed as float and truncated by the cast: for example a factor
                // of 1 and a ratio of 1 give 31.25, which is returned as 31.
                value = (long)(data1[0].SendClockFactor * data1[0].DeviceLocalReductionRatio * m_PnTimeBase);
            }

            return value;
        }
    }
}
