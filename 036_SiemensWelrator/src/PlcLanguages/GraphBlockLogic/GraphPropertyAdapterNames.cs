namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>Constants class for GraphBLockLogic property adapter name strings.</summary>
    public class GraphPropertyAdapterNames
    {
        /// <summary> The property adapter name used for GraphBlockProperty 'AcknowledgeErrors'.</summary>
        public const string ACKNOWLEDGE_ERRORS = "PlcLanguages.BlockLogic.GraphProperties.AcknowledgeErrors";
        
        /// <summary> The property adapter name used for GraphBlockProperty 'CreateMinimizedDB'.</summary>
        public const string CREATE_MINIMIZED_DB = "PlcLanguages.BlockLogic.GraphProperties.CreateMinimizedDB";
        
        /// <summary> The property adapter name used for GraphBlockProperty 'GraphVersion'.</summary>
        public const string GRAPH_VERSION = "PlcLanguages.BlockLogic.GraphProperties.GraphVersion";
        
        /// <summary> The property adapter name used for GraphBlockProperty 'GraphVersionAsVersion'.</summary>
        public const string GRAPH_VERSION_ASVERSION = "PlcLanguages.BlockLogic.GraphProperties.GraphVersionAsVersion";
                
        /// <summary> The property adapter name used for GraphBlockProperty 'Language'.</summary>
        public const string LANGUAGE = "PlcLanguages.BlockLogic.GraphProperties.Language";
        
        ///<summary> The property adapter name used for GraphBlockProperty 'LockOperatingModeSelection'.</summary>
        public const string LOCK_OPERATING_MODE_SELECTION = "PlcLanguages.BlockLogic.GraphProperties.LockOperatingModeSelection";

        ///<summary> The property adapter name used for GraphBlockProperty 'OpennessLanguage'.</summary>
        public const string OPNS_LANGUAGE = "PlcLanguages.BlockLogic.GraphProperties.OpennessLanguage";
        
        /// <summary> The property adapter name used for GraphBlockProperty 'PermILProcessingInMANMode'.</summary>
        public const string PERM_IL_PROCESSING_MAN_MODE = "PlcLanguages.BlockLogic.GraphProperties.PermILProcessingMANMode";
                
        /// <summary> The property adapter name used for GraphBlockProperty 'SetEnoOkFlagAutomatically'.</summary>
        public const string SET_ENO_OK_FLAG_AUTOMATICALLY = "PlcLanguages.BlockLogic.GraphProperties.SetEnoOkFlagAutomatically";
                
        /// <summary> The property adapter name used for GraphBlockProperty 'StepSkipping'.</summary>
        public const string STEP_SKIPPING = "PlcLanguages.BlockLogic.GraphProperties.StepSkipping";

        /// <summary> The property adapter name used for GraphBlockProperty 'WithAlarmHandling'.</summary>
        public const string WITH_ALARM_HANDLING = "PlcLanguages.BlockLogic.GraphProperties.WithAlarmHandling";

        /// <summary>The property adapter name used for GraphBlockProperty 'InitializedValuesAcquisition'.</summary>
        public const string INITIAL_VALUES_ACQUISITION = "PlcLanguages.BlockLogic.GraphProperties.InitialValuesAcquisition";

        /// <summary>The property adapter name used for GraphBlockProperty 'ExtensionBlockName'.</summary>
        public const string EXTENSION_BLOCK_NAME = "PlcLanguages.BlockLogic.GraphProperties.ExtensionBlockName";
    }

    /// <summary>
    /// Constants class for GraphAlarmPropertyAdapter names.
    /// </summary>
    public class GraphAlarmPropertyAdapterNames
    {
        /// <summary>
        /// The alarm text.
        /// </summary>
        public const string ALARM_TEXT = "AlarmText";

        /// <summary>
        /// The alarm text link.
        /// </summary>
        public const string ALARM_TEXT_LINK = "AlarmTextLink";

        /// <summary>
        /// The interlock category.
        /// </summary>
        public const string INTERLOCK_CATEGORY = "InterlockCategory";

        /// <summary>
        /// The interlock subcategory1.
        /// </summary>
        public const string INTERLOCK_SUBCATEGORY1 = "InterlockSubcategory1";

        /// <summary>
        /// The interlock subcategory2.
        /// </summary>
        public const string INTERLOCK_SUBCATEGORY2 = "InterlockSubcategory2";

        /// <summary>
        /// The supervision category.
        /// </summary>
        public const string SUPERVISION_CATEGORY = "SupervisionCategory";

        /// <summary>
        /// The supervision subcategory1.
        /// </summary>
        public const string SUPERVISION_SUBCATEGORY1 = "SupervisionSubcategory1";

        /// <summary>
        /// The supervision subcategory2.
        /// </summary>
        public const string SUPERVISION_SUBCATEGORY2 = "SupervisionSubcategory2";

        /// <summary>
        /// The warning category.
        /// </summary>
        public const string WARNING_CATEGORY = "WarningCategory";

        /// <summary>
        /// The warning subcategory1.
        /// </summary>
        public const string WARNING_SUBCATEGORY1 = "WarningSubcategory1";

        /// <summary>
        /// The warning subcategory2.
        /// </summary>
        public const string WARNING_SUBCATEGORY2 = "WarningSubcategory2";
    }

    /// <summary>
    /// Constants class for GraphSupervisionCategory property adapter names.
    /// </summary>
    public class GraphSupervisionCategoryPropertyAdapterNames
    {
        /// <summary>
        /// The name.
        /// </summary>
        public const string NAME = "Name";

        /// <summary>
        /// The enabler.
        /// </summary>
        public const string ENABLER = "Enabler";

        /// <summary>
        /// The display class.
        /// </summary>
        public const string DISPLAY_CLASS = "DisplayClass";
    }
}
