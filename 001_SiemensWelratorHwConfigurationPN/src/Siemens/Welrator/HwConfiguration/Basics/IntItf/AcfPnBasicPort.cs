using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Port;

namespace Siemens.Welrator.HwConfiguration.Basics.IntItf
{
    /// <summary>
    /// The ACF of a PROFINET port: on init it adds the port's attributes and takes part in the edit of the property
    /// page (step 1000), the create (finalize step) and the consistency check of the port; the derived port ACF
    /// (e.g. of a port with port diagnostics) fills them in. A basic port has no port diagnostics, so its sections
    /// are those without PDEV.
    /// </summary>
    public abstract class AcfPnBasicPort : AcfBase, IFinalizeImportOrMigration
    {
        private static readonly string[] s_EditModes = { "PropertyPage", "EmbeddedPropertyPage", "SelectedProperties" };

        private const int CreateFinalizeStep = 9000;

        protected AcfPnBasicPort(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        /// <summary>The id of the section of the port's options (in messages and the property view).</summary>
        protected virtual string PortOptionsSection => "sec_PortOptionsWithoutPDEVHeader";

        /// <summary>The id of the section of the port's interconnection.</summary>
        protected virtual string PortInterconnectionSection(IConfigBase port)
        {
            return "sec_PortInterconnectionWithoutPDEVHeader";
        }

        public override void InitAcf(IAcfManager mgr)
        {
            base.InitAcf(mgr);
            InitAttributes(mgr);
            IBaseActions actions = mgr.BaseActions;
            if (actions != null)
            {
                actions.RegisterForEditAction(s_EditModes, OnEditInit);
                actions.CreateInit += OnCreateInit;
                actions.RegisterMulticastMethod("CheckConsistency", 5000, MethodCheckConsistency);
            }
        }

        public override void PrepareRemove(IAcfManager mgr)
        {
            IBaseActions actions = mgr?.BaseActions;
            if (actions != null)
            {
                actions.UnregisterForEditAction(s_EditModes, OnEditInit);
                actions.CreateInit -= OnCreateInit;
                actions.UnregisterMulticastMethod("CheckConsistency", 5000, MethodCheckConsistency);
            }
            base.PrepareRemove(mgr);
        }

        /// <summary>Adds the attributes the port ACF provides; none by default.</summary>
        protected virtual void InitAttributes(IAcfManager mgr)
        {
        }

        /// <summary>Step 1000 of an edit of the port's property page.</summary>
        protected virtual void OnEditPrepare(int sequenceNumber, IActionData data)
        {
        }

        /// <summary>The last step of the create of the port.</summary>
        protected virtual void OnCreateFinalize(int stepNo, IActionData data)
        {
        }

        /// <summary>Checks the consistency of the port; the derived ACF adds its checks.</summary>
        protected virtual void CallConsMethods(ICheckConsistencyMethodData checkData, ITypedModelObjectPNPort port)
        {
        }

        /// <summary>The object an uploaded or imported attribute is set on; the basic port places none.</summary>
        public virtual IConfigObject GetObjectToSetUploadImportAttribute(IConfigBase configObject, string attributeName)
        {
            return null;
        }

        /// <summary>Sets an uploaded or imported attribute that needs special handling; the basic port has none.</summary>
        public virtual bool CheckAndSetSpecialUploadImportAttribute(IConfigBase configObject, string attributeName, object attributeValue)
        {
            return false;
        }

        /// <summary>What must still be done after the upload or import steps ran; nothing for the basic port.</summary>
        public virtual void FurtherNecessaryFinalizations(IConfigBase configObject)
        {
        }

        private void OnEditInit(object sender, ActionInitEventArgs eventArgs)
        {
            eventArgs.ActionManager.RegisterForStep(1000, OnEditPrepare);
        }

        private void OnCreateInit(object sender, ActionInitEventArgs eventArgs)
        {
            eventArgs.ActionManager.RegisterForStep(CreateFinalizeStep, OnCreateFinalize);
        }

        private void MethodCheckConsistency(IMethodData methodData)
        {
            if (!(methodData is ICheckConsistencyMethodData checkData) || checkData.ConfigObject == null)
            {
                return;
            }
            ITypedModelObjectPNPort port = TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectPNPort>(checkData.ConfigObject.CoreObject, checkData.ConfigObject.HwcnBasicsFacade);
            if (port != null)
            {
                CallConsMethods(checkData, port);
            }
        }
    }
}
