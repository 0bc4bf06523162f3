/*
 * Gives interface ACFs a fixed wiring into the action framework: InitAcf subscribes edit and print
 * actions, creation, exchange and five multicast methods, and PrepareRemove removes the same
 * subscriptions. Edit and print register their step handler at step 1000 when each action starts,
 * creation registers at step 9000, and exchange calls its hook at once. Every hook is virtual and
 * empty, and the import and migration members return defaults, so a derived ACF overrides only
 * what it needs.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNBasic
{
    using System.Collections.Generic;
    using Siemens.Welrator.HwConfiguration.Basics.Acf;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Basics.Meta;

    /// <summary>
    /// The base of the ACFs of a PROFINET interface submodule: it hooks the interface's edit, create, print
    /// and exchange actions and its consistency check, property view, print anchor and backpack methods to
    /// the steps an interface ACF overrides.
    /// </summary>
    public abstract class AcfPnBasicIF : AcfBase, IFinalizeImportOrMigration
    {
        /// <summary>
        /// An edit in any of these three view modes reaches EditPrepare; only the Print mode
        /// reaches PrintMain.
        /// </summary>
        private static readonly string[] s_EditModes = { "PropertyPage", "EmbeddedPropertyPage", "SelectedProperties" };
        private static readonly string[] s_PrintModes = { "Print" };
        /// <summary>
        /// Shared by edit and print: both register their handler at this step number.
        /// </summary>
        private const int s_EditStep = 1000;
        private const int s_CreateFinalizeStep = 9000;
        /// <summary>
        /// Priority for all five multicast methods; PrepareRemove passes the same name, priority
        /// and handler it registered with.
        /// </summary>
        private const int s_MethodPriority = 5000;

        protected AcfPnBasicIF(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        public override void InitAcf(IAcfManager mgr)
        {
            base.InitAcf(mgr);
            // Without a manager or its base actions nothing is subscribed, though the base
            // initialization has still run.
            IBaseActions actions = mgr?.BaseActions;
            if (actions == null)
            {
                return;
            }
            actions.RegisterForEditAction(s_EditModes, OnEditInit);
            actions.RegisterForEditAction(s_PrintModes, OnPrintInit);
            actions.CreateInit += OnCreateInit;
            actions.ExchangeInit += OnExchangeInit;
            actions.RegisterMulticastMethod("CheckConsistency", s_MethodPriority, MethodConsistencyCheck);
            actions.RegisterMulticastMethod("GetPropertyViewControlId", s_MethodPriority, MulticastMethodGetPropertyViewControlId);
            actions.RegisterMulticastMethod("ProcessPrintAnchor", s_MethodPriority, ProcessPrintAnchor);
            actions.RegisterMulticastMethod("GetBackPackAttributes", s_MethodPriority, MethodGetBackPackAttributes);
            actions.RegisterMulticastMethod("SetBackPackAttributes", s_MethodPriority, MethodSetBackPackAttributes);
        }

        public override void PrepareRemove(IAcfManager mgr)
        {
            // Unsubscribes the same set that InitAcf subscribed, then lets the base class clean up
            // last, the reverse of the initialization order. The method-group delegates compare
            // equal to the ones added, so -= removes them.
            IBaseActions actions = mgr?.BaseActions;
            if (actions != null)
            {
                actions.UnregisterForEditAction(s_EditModes, OnEditInit);
                actions.UnregisterForEditAction(s_PrintModes, OnPrintInit);
                actions.CreateInit -= OnCreateInit;
                actions.ExchangeInit -= OnExchangeInit;
                actions.UnregisterMulticastMethod("CheckConsistency", s_MethodPriority, MethodConsistencyCheck);
                actions.UnregisterMulticastMethod("GetPropertyViewControlId", s_MethodPriority, MulticastMethodGetPropertyViewControlId);
                actions.UnregisterMulticastMethod("ProcessPrintAnchor", s_MethodPriority, ProcessPrintAnchor);
                actions.UnregisterMulticastMethod("GetBackPackAttributes", s_MethodPriority, MethodGetBackPackAttributes);
                actions.UnregisterMulticastMethod("SetBackPackAttributes", s_MethodPriority, MethodSetBackPackAttributes);
            }
            base.PrepareRemove(mgr);
        }

        /// <summary>Step 1000 of an edit of the interface's property page.</summary>
        protected virtual void EditPrepare(int sequenceNumber, IActionData data)
        {
        }

        /// <summary>Step 9000 of the creation of the interface.</summary>
        protected virtual void OnCreateFinalize(int stepNo, IActionData data)
        {
        }

        /// <summary>Step 1000 of a print of the interface.</summary>
        protected virtual void PrintMain(int step, IActionData data)
        {
        }

        /// <summary>
        /// Called straight from the exchange initialization, not at a step. exchangeActionData is
        /// null when the action data is not exchange data.
        /// </summary>
        protected virtual void ProcessExchangeAction(IExchangeActionData exchangeActionData, IActionManager exchangeActionManager)
        {
        }

        /// <summary>
        /// Takes part in the CheckConsistency multicast; by default it adds no check.
        /// </summary>
        protected virtual void MethodConsistencyCheck(IMethodData methodData)
        {
        }

        protected virtual void MulticastMethodGetPropertyViewControlId(IMethodData methodData)
        {
        }

        protected virtual void ProcessPrintAnchor(IMethodData methodData)
        {
        }

        /// <summary>Writes the interface's entries of a compile's backpack (key: backpack id).</summary>
        protected virtual void GetBackPackStuffIfAny(ref IDictionary<long, string> backPackAttributes)
        {
        }

        /// <summary>Takes the interface's entries from an uploaded backpack.</summary>
        protected virtual void SetBackPackStuffIfAny(ref IDictionary<long, string> backPackAttributes)
        {
        }

        /// <summary>
        /// Import and migration defaults: no object for the attribute, no attribute handled
        /// specially, and no further finalization.
        /// </summary>
        public virtual IConfigObject GetObjectToSetUploadImportAttribute(IConfigBase configObject, string attributeName)
        {
            return null;
        }

        public virtual bool CheckAndSetSpecialUploadImportAttribute(IConfigBase configObject, string attributeName, object attributeValue)
        {
            return false;
        }

        public virtual void FurtherNecessaryFinalizations(IConfigBase configObject)
        {
        }

        private void OnEditInit(object sender, ActionInitEventArgs eventArgs)
        {
            // Registered anew on each edit action's own manager, so each edit action calls
            // EditPrepare at step 1000.
            eventArgs.ActionManager.RegisterForStep(s_EditStep, EditPrepare);
        }

        private void OnPrintInit(object sender, ActionInitEventArgs eventArgs)
        {
            eventArgs.ActionManager.RegisterForStep(s_EditStep, PrintMain);
        }

        private void OnCreateInit(object sender, ActionInitEventArgs eventArgs)
        {
            eventArgs.ActionManager.RegisterForStep(s_CreateFinalizeStep, OnCreateFinalize);
        }

        private void OnExchangeInit(object sender, ActionInitEventArgs eventArgs)
        {
            ProcessExchangeAction(eventArgs.ActionData as IExchangeActionData, eventArgs.ActionManager);
        }

        private void MethodGetBackPackAttributes(IMethodData methodData)
        {
            // Missing method data, or an Attributes argument that is not a long-to-string
            // dictionary, skips the hook. An override must add its entries to this dictionary,
            // because a new dictionary assigned to the ref parameter is not written back to the
            // arguments.
            IDictionary<long, string> attributes = methodData?.Arguments["Attributes"] as IDictionary<long, string>;
            if (attributes != null)
            {
                GetBackPackStuffIfAny(ref attributes);
            }
        }

        private void MethodSetBackPackAttributes(IMethodData methodData)
        {
            // The same guard applies to the upload direction.
            IDictionary<long, string> attributes = methodData?.Arguments["Attributes"] as IDictionary<long, string>;
            if (attributes != null)
            {
                SetBackPackStuffIfAny(ref attributes);
            }
        }
    }
}
