using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Networks.Ethernet;
using Siemens.Welrator.HwConfiguration.PNFunctions.Openness;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron
{
    /// <summary>
    /// The ACF of the isochronous mode of a controller or an interface: on init it registers its actions, methods
    /// and attributes and hears of "PnIsochron" changing; on remove it takes them back in the reverse order.
    /// </summary>
    public abstract class AcfPnIsochronBase : AcfBase
    {
        private const string NetworkDlcContainerId = "Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Networks.Ethernet.NetworkDlcContainer";

        private static readonly string[] s_EditModes = { "PropertyPage" };

        protected AcfPnIsochronBase(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        /// <summary>The network's cache of Ti/To values; null where the network container isn't loaded.</summary>
        protected IGlobalTiToCache GlobalTiToCache { get; private set; }

        /// <summary>The isochronous mode ("PnIsochron") as the ACF last saw it; a change notice acts only when the value differs.</summary>
        protected bool IsoModeActive { get; set; }

        /// <summary>Takes the (sub)modules out of clock synchronized operation: "ClockSyncMode" is cleared where it is set.</summary>
        protected void SetClockSyncmodePnSubmodules(System.Collections.Generic.IEnumerable<IConfigBase> submodules)
        {
            if (submodules == null)
                return;
            foreach (IConfigBase submodule in submodules)
            {
                AttributeAccessCode accessCode = new AttributeAccessCode();
                if (submodule != null && submodule.AttributeAccess.GetAnyAttribute<bool>("ClockSyncMode", accessCode, false))
                {
                    submodule.AttributeAccess.SetAnyAttribute<bool>("ClockSyncMode", false);
                }
            }
        }

        public override void InitAcf(IAcfManager acfManager)
        {
            base.InitAcf(acfManager);
            GlobalTiToCache = acfManager.GetWorkingContext()?.DlcManager.Load(NetworkDlcContainerId) as IGlobalTiToCache;
            InitActions();
            RegisterAttributes();
            acfManager.Events.RegisterAttributeChanged("PnIsochron", OnPnIsochronChanged);
        }

        public override void PrepareRemove()
        {
            if (AcfManager != null)
            {
                AcfManager.Events.UnregisterAttributeChanged("PnIsochron", OnPnIsochronChanged);
                UnregisterAttributes();
                UnregisterGenericMethods(AcfManager.BaseActions);
                CloseActions();
            }
            base.PrepareRemove();
        }

        /// <summary>Registers the edit of the property page and the consistency check and print methods.</summary>
        protected virtual void InitActions()
        {
            IBaseActions actions = AcfManager.BaseActions;
            if (actions == null)
                return;
            actions.RegisterForEditAction(s_EditModes, OnEditInit);
            actions.RegisterMulticastMethod("CheckConsistency", 5000, MethodConsistencyCheck);
            actions.RegisterMulticastMethod("ProcessPrintAnchor", 5000, ProcessPrintAnchorMethod);
            actions.RegisterMethod("CalculatePnIsoToValid", GenericMethodCalculatePnIsoToValid);
        }

        protected virtual void CloseActions()
        {
            IBaseActions actions = AcfManager.BaseActions;
            if (actions == null)
                return;
            actions.UnregisterForEditAction(s_EditModes, OnEditInit);
        }

        /// <summary>Takes back the generic methods registered in <see cref="InitActions"/>.</summary>
        protected virtual void UnregisterGenericMethods(IBaseActions baseActions)
        {
            if (baseActions == null)
                return;
            baseActions.UnregisterMulticastMethod("CheckConsistency", 5000, MethodConsistencyCheck);
            baseActions.UnregisterMulticastMethod("ProcessPrintAnchor", 5000, ProcessPrintAnchorMethod);
            baseActions.UnregisterMethod("CalculatePnIsoToValid", GenericMethodCalculatePnIsoToValid);
        }

        /// <summary>Method "CalculatePnIsoToValid": the time from which the outputs are valid (To); the object answers it where it has one.</summary>
        protected virtual void GenericMethodCalculatePnIsoToValid(IMethodData methodData)
        {
        }

        protected virtual void RegisterAttributes()
        {
        }

        protected virtual void UnregisterAttributes()
        {
        }

        /// <summary>Runs the object's steps of the finalize action (upload, import, migration).</summary>
        protected virtual void FinalizeInit(object sender, ActionInitEventArgs args)
        {
        }

        /// <summary>Opens the isochronous page of the property view.</summary>
        protected virtual void EditPrepare(int sequenceNumber, IActionData data)
        {
        }

        protected abstract void MethodConsistencyCheck(IMethodData methodData);

        protected abstract void OnPnIsochronChanged(object sender, ConfigObjectEventArgs e);

        /// <summary>The adapters of the isochronous mode's properties for the object model.</summary>
        protected abstract IEomPropertyAdapterFactory GetIsochronEomPropertyAdapterFactory(IConfigBase configBase);

        /// <summary>The Ti or To value of the isochronous OB (the attribute named by the properties).</summary>
        protected abstract long GetOBPnIsoTiTo(IInternalAttributeAccess configAttributes, IAttributeProperties attributeProperties, AttributeAccessCode accessCode, long defaultValue);

        internal abstract void ProcessPrintAnchor(IMethodData methodData);

        /// <summary>
        /// The Ti or To value of the isochronous OB as the IO controller interface holds it: its attribute of that name;
        /// <paramref name="defaultValue"/> without an interface or a name (the access code then tells why).
        /// </summary>
        protected static long GetOBPnIsoTiToValue(IConfigBase controllerInterface, string attributeName, AttributeAccessCode accessCode, long defaultValue)
        {
            if (controllerInterface == null || string.IsNullOrEmpty(attributeName))
            {
                return defaultValue;
            }
            return controllerInterface.AttributeAccess.GetAnyAttribute(attributeName, accessCode ?? new AttributeAccessCode(), defaultValue);
        }

        /// <summary>Section key of the printed isochronous page (the page of the clock synchronization settings).</summary>
        private const string IsochronPageSectionKey = "sec_ClockSyncHeader@ParameterIsochronMenu";

        /// <summary>Section key of the printed overview of the isochronous modules.</summary>
        private const string OverviewSectionKey = "sec_IsoPerModules@ParameterIsochronMenu";

        /// <summary>Prints the properties of the isochronous page (the adapters the view controller made for printing).</summary>
        protected void AddIsochronPage(Application.Services.Printing.PropertyPrinting.IActionDataPrintItem printItem,
            Application.Services.Printing.PropertyPrinting.IPrintingSection printSection, IConfigPropertyContainer propertyAdapters)
        {
            PrintingUtilities.AddPrintingDataToSection(printSection, printItem?.ActionData, propertyAdapters, string.Empty, IsochronPageSectionKey, string.Empty, GetType().Assembly);
        }

        /// <summary>Prints the overview of the isochronous modules: one line per module (its name, and whether it runs clock synchronized).</summary>
        protected void AddOverviewSection(Application.Services.Printing.PropertyPrinting.IActionDataPrintItem printItem,
            Application.Services.Printing.PropertyPrinting.IPrintingSection printSection, BLWrapper.PnIsochronPvcBase pvc)
        {
            BLWrapper.IsoModulesViewDataBase overview = pvc?.OverviewData;
            if (printSection == null || overview == null)
                return;
            Application.Services.Printing.PropertyPrinting.IPrintingSection section = printSection.GetSubSection(OverviewSectionKey)
                ?? printSection.AddSubSection(OverviewSectionKey, OverviewSectionKey.Split('@')[0], printSection.Properties.Count(), default(Application.Services.Printing.PropertyPrinting.PrintingSectionStyle), 100, printItem);
            int sortIndex = 0;
            foreach (BLWrapper.IsoModulesViewDataBase.IsoModuleItem item in overview.RowIdentOrder.OfType<BLWrapper.IsoModulesViewDataBase.IsoModuleItem>())
            {
                section.AddProperty(item.SlotNumber + " " + item.Name, item.Name, item.ClockSyncMode.ToString(), string.Empty, sortIndex++, false, 100, printItem);
            }
        }

        internal abstract void EnableAndClearGlobalTiToCache();

        internal abstract void DisableGlobalTiToCache();

        private void OnEditInit(object sender, ActionInitEventArgs eventArgs)
        {
            eventArgs.ActionManager.RegisterForStep(1000, EditPrepare);
        }

        private void ProcessPrintAnchorMethod(IMethodData methodData)
        {
            ProcessPrintAnchor(methodData);
        }
    }
}
