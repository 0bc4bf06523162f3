using System;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ET200MReplaceModules.GridSupport.Grid.Constants 
{
    /// <summary>
    /// Grid column keys, help ids and resource lookup names for the ET200M module replacement grid;
    /// AssemblyName and TypeName must name the assembly and class that hold the dialog resources,
    /// or the text lookup fails.
    /// </summary>
    internal static class ET200MGridConstants
    {
        /// <summary>
        /// ET200M grid support and EventHandler
        /// </summary>
        internal const string Slot = "Slot";

        /// <summary>
        /// ET200M grid support and EventHandler
        /// </summary>
        internal const string ArticleNumber = "ArticleNumber";

        /// <summary>
        /// ET200M grid support and EventHandler
        /// </summary>
        internal const string ET200MReplaceModulePropertyAdapter = "ET200MReplaceModulePropertyAdapter";
     
        /// <summary>
        /// ET200M grid support and EventHandler
        /// </summary>
        internal const string ColumnSlot = "Column_Slot";

        /// <summary>
        /// ET200M grid support and EventHandler
        /// </summary>
        internal const string SlotHelpID = "oh-hlp:CTHWC/9152";
     
        /// <summary>
        /// ET200M grid support and EventHandler
        /// </summary>
        internal const string ColumnOrderNumber = "Column_OrderNumber";

        /// <summary>
        /// ET200M grid support and EventHandler
        /// </summary>
        internal const string ArticleNumberHelpID = "oh-hlp:CTHWC/9153";

        /// <summary>
        /// ET200M grid support and EventHandler
        /// </summary>
        internal const string AssemblyName = "Siemens.Welrator.Hwcn.XddBusinessLogic";

        /// <summary>
        /// ET200M grid support and EventHandler
        /// </summary>
        internal const string TypeName = "Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources.DialogResource";
    }
}
