using System;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ET200MReplaceModules
{
    using System;

    /// <summary>
    /// Provides various constants for Replace Modules acf
    /// </summary>
    public static class ET200MReplaceModuleConstants
    {
        /// <summary>
        /// ET200MReplaceModul CheckBoxReplace Id for Grid toolbar
        /// </summary>
        internal const string CheckBoxReplace = "CheckBoxReplace";

        /// <summary>
        /// ET200MReplaceModul CheckBox StartUp Id for Grid toolbar
        /// </summary>
        internal const string CheckBoxStartup = "CheckBoxStartUp";

        /// <summary>
        /// ET200MReplaceModul LabelOrderNumber for Grid toolbar
        /// </summary>
        internal const string LabelOrderNumber = "LabelOrderNumber";

        /// <summary>
        /// ET200MReplaceModul LabelRequiredBusModules for Grid toolbar
        /// </summary>
        internal const string LabelRequiredBusModules = "LabelRequiredBusModules";

        /// <summary>
        /// ET200MReplaceModul ColumnSlot for Grid toolbar
        /// </summary>
        internal const string ColumnSlot = "Column_Slot";

        /// <summary>
        /// ET200MReplaceModul ColumnOrderNumber for Grid toolbar
        /// </summary>
        internal const string ColumnOrderNumber = "Column_OrderNumber";

        /// <summary>
        /// ET200MReplaceModul true
        /// </summary>
        internal const string TrueValue = "true";

        /// <summary>
        /// ET200MReplaceModul SlaveConfiguration
        /// </summary>
        internal const string SlaveConfiguration = "SlaveConfiguration";

        /// <summary>
        /// ET200MReplaceModul AcfEt200mReplaceModulesExceptionInEditPrepare
        /// </summary>
        internal const string AcfEt200mReplaceModulesExceptionInEditPrepare = "AcfET200MReplaceModules: Exception in EditPrepare";

        /// <summary>
        /// ET200MReplaceModul ReplaceModulesFeedbackService
        /// </summary>
        internal const string ReplaceModulesFeedbackService= "ReplaceModulesFeedbackService";

        /// <summary>
        /// ET200MReplaceModul Order Number
        /// </summary>
        internal const string OrderNumber = "6ES7-195-1GA00-0XA0";

        /// <summary>
        /// ET200MReplaceModul RefreshReplaceModule
        /// </summary>
        internal const string RefreshReplaceModule = "RefreshReplaceModule";

        /// <summary>
        /// PrintActionItem
        /// </summary>
        public const string PrintActionItem = "PrintActionItem";

        /// <summary>
        /// PrintSection
        /// </summary>
        public const string PrintSection = "PrintSection";

        /// <summary>
        /// AnchorId
        /// </summary>
        public const string AnchorId = "AnchorId";

        /// <summary>
        /// ProcessPrintAnchor
        /// </summary>
        public const string ProcessPrintAnchor = "ProcessPrintAnchor";

        /// <summary>
        /// ET200MReplaceModulesMenu_Print
        /// </summary>
        public const string ET200RplaceMenuAnchorId = "ET200MReplaceModulesMenu_Print";
    }
}
