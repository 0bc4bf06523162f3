/*
 * Hooks a power usage feature into a configuration object's action framework. InitAcf stores the
 * manager and its config object, then registers EditInit for the PropertyPage and
 * EmbeddedPropertyPage edit modes and ProcessPrintAnchor as a multicast print handler.
 * PrepareRemove undoes both registrations. When an edit starts, EditInit schedules EditPrepare,
 * which builds a PowerUsageDialogController for the edit data. When printing reaches the power
 * usage anchor, ProcessPrintAnchor writes a type name, slot and supply entry for each plugged
 * module that PowerUsageCalculator returns.
 */
using System;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.PowerUsageCalculation
{
    /// <summary>
    /// Class to register the methods at ACF
    /// </summary>
    [Acf("AcfPowerUsage", 1, 0, 0, 0)]
    public class AcfPowerUsage : AcfBase
    {
        #region Fields
        /// <summary>
        /// Config Object
        /// </summary>
        private IConfigBase m_ConfigObject;
        /// <summary>
        /// Kept from InitAcf so that PrepareRemove can reach the action handler it unregisters
        /// from.
        /// </summary>
        private IAcfManager m_AcfManager;
        /// <summary>
        /// Holds the controller created by the latest EditPrepare for a property page edit; each
        /// such edit replaces it.
        /// </summary>
        private PowerUsageDialogController m_Validation;
        #endregion

        #region Properties
        /// <summary>
        /// Device-Type-Object
        /// </summary>
        public IConfigBase ConfigObject
        {
            // Returns the stored config object, which ProcessPrintAnchor may already have replaced
            // with a submodule's parent.
            get { return m_ConfigObject; }
        }

        /// <summary>
        /// Returns the Controller
        /// </summary>
        PowerUsageDialogController Controller
        {
            get { return m_Validation; }
            set { m_Validation = value; }
        }
        #endregion  

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="acfInfo">ACF Info</param>
        protected AcfPowerUsage(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }
        #endregion

        #region IAcf-Supported Methods
        /// <summary>
        /// This method sets the action-manager for edit
        /// </summary>
        /// <param name="acfManager">ACF-Manager</param>
        public override void InitAcf(IAcfManager acfManager)
        {
            // With a null manager no field is set and nothing is registered.
            if (acfManager != null)
            {
                //Adapt the acf manager object of this object
                base.InitAcf(acfManager);
                m_AcfManager = acfManager;
                m_ConfigObject = acfManager.ConfigObject;
                // The config object is cast to IConfigObject to reach its action registry; when it
                // has none, nothing is registered.
                IBaseActions actionRegistry = ((IConfigObject)m_ConfigObject).BaseActions;
                if (actionRegistry != null)
                {
                    //Register for edit of property page and RACK dialog.
                    string[] mode = new string[] { "PropertyPage", "EmbeddedPropertyPage" };
                    // EditInit is called only for edits in these two modes; PrepareRemove
                    // unregisters with an identical mode array.
                    actionRegistry.RegisterForEditAction(mode, EditInit);
                    actionRegistry.RegisterMulticastMethod("ProcessPrintAnchor", 5000, ProcessPrintAnchor);
                }
            }
        }
        private void ProcessPrintAnchor(IMethodData methodData)
        {
            // Each argument is read with an as-cast, so a missing or wrongly typed entry becomes
            // null; only section and anchor id are checked, and a null print item is passed along
            // unchanged.
            IActionDataPrintItem printActionItem = methodData.Arguments["PrintActionItem"] as IActionDataPrintItem;
            IPrintingSection section = methodData.Arguments["PrintSection"] as IPrintingSection;
            string anchorId = methodData.Arguments["AnchorId"] as string;
            // Only the anchor with id PowerUsageMenu_Print is handled; every other multicast call
            // returns here.
            if (section == null || anchorId == null || !anchorId.Equals("PowerUsageMenu_Print")) return;
            // For a submodule the stored config object is replaced by the object of its core
            // parent, so the listing covers the parent's modules; the field keeps that value for
            // later calls and for the ConfigObject property.
            m_ConfigObject = DeviceItemType.Get((IConfigObject)ConfigObject).Submodule ? ConfigObject.HwcnBasicsFacade.GetConfigObject(ConfigObject.CoreObject.GetParent()) : ConfigObject;
            // If the section already holds a subsection found by the localized system power supply
            // text, nothing is added.
            if ((section.GetSubSection(GetMultiLangauageString("Txt_SystemPowerSupply"))) != null) return;
            int index = 0;
            // All module entries go under one new subsection, named by a fresh Guid and placed at
            // position 0.
            section = section.AddSubSection(Guid.NewGuid().ToString(), string.Empty, index, PrintingSectionStyle.WrapText, int.MaxValue, printActionItem);
            PowerUsageCalculation.PowerUsageCalculator powerUsage = new PowerUsageCalculation.PowerUsageCalculator();
            PowerUsageItem[] powerItems = powerUsage.GetAllPluggedModulesDetails(m_ConfigObject);
            IPrintingSection subSection;
            int innerIndex;
            foreach (PowerUsageItem powerItem in powerItems)
            {
                // The first module writes straight into that new subsection, and each later one
                // gets its own child subsection at position index; with three modules, module 1
                // goes into the section and modules 2 and 3 into children at 1 and 2.
                if (index > 0)
                    subSection = section.AddSubSection(Guid.NewGuid().ToString(), string.Empty, index, PrintingSectionStyle.WrapText, int.MaxValue, printActionItem);
                else
                    subSection = section;
                // Property positions restart for each module: type name at 0, slot at 1, supply at
                // 2.
                innerIndex = 0;
                subSection.AddProperty(Guid.NewGuid().ToString(), GetMultiLangauageString("Column_TypeName"), powerItem.Module, null, innerIndex, false, int.MaxValue, printActionItem);
                subSection.AddProperty(Guid.NewGuid().ToString(), GetMultiLangauageString("Column_Slot"), powerItem.Slot, null, ++innerIndex, false, int.MaxValue, printActionItem);
                subSection.AddProperty(Guid.NewGuid().ToString(), GetMultiLangauageString("Column_Supply"), powerItem.PowerConsumption, null, ++innerIndex, false, int.MaxValue, printActionItem);
                index++;
            }
        }
        /// <summary>
        /// Declare removal for all list objects if needed by this ACF.
        /// </summary>
        public override void PrepareRemove()
        {
            // Removes the edit and print registrations made in InitAcf, using the manager stored
            // there.
            IBaseActions actionHandler = null;
            actionHandler = m_AcfManager.BaseActions;
            if (actionHandler != null)
            {
                string[] mode = new string[] { "PropertyPage", "EmbeddedPropertyPage" };
                actionHandler.UnregisterForEditAction(mode, EditInit);
                actionHandler.UnregisterMethod("ProcessPrintAnchor");
            }
        }
        #endregion

        #region EditMode - EmbeddedPropertyPage
        /// <summary>
        /// Handles the edit action initialization event
        /// </summary>
        /// <param name="sender">sending object.</param>
        /// <param name="eventArgs">edit argument.</param>
        void EditInit(object sender, ActionInitEventArgs eventArgs)
        {
            // Defers controller creation to step 1000 of the edit action sequence.
            eventArgs.ActionManager.RegisterForStep(1000, EditPrepare);
        }

        /// <summary>
        /// Property corresponding to MLString
        /// </summary>
        /// <param name="resourceId">ResourceId</param>
        private string GetMultiLangauageString(string resourceId)
        {
            // Looks the id up in DialogResource and returns the localized text as a plain string.
            return new MultiLanguageString(resourceId, typeof(DialogResource)).ToString();

        }

        /// <summary>
        /// Prepare method to handle the process start of a action object
        /// </summary>
        /// <param name="sequenceNumber">sequence step number</param>
        /// <param name="data">current action data</param>
        private void EditPrepare(int sequenceNumber, IActionData data)
        {
            IEditActionData editData = data as IEditActionData;
            if (editData == null)
                return;
            // Other edit data types and modes leave the existing controller untouched.
            if (editData.EditMode == "EmbeddedPropertyPage" || editData.EditMode == "PropertyPage")
            {
                //Instantiate and Add the PowerUsageViewController to the List
                Controller = new PowerUsageDialogController(this, string.Empty, "Power Usage");
                if (Controller == null)
                    return;
                // Initializing with the edit data completes the controller setup for this edit.
                Controller.Initialize(editData);
            }
        }
        #endregion
    }
}
