namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Constants that are often used, but specific for block editor
    /// </summary>
    public static class BlockLogicConstants
    {
        /// <summary>
        /// Block logic dll
        /// </summary>
        public const string DLL = "Siemens.Welrator.Lang.BlockLogic";

        /// <summary>
        /// Name of string resources used in optional feedback
        /// </summary>
        public const string Feedback = "FeedbackBlocklogic";

        /// <summary>
        /// Resource name with full namespace
        /// </summary>
        public const string FeedbackResources = "Siemens.Welrator.PlcLanguages.BlockLogic.FeedbackBlocklogic";
        /// <summary>
        /// Name of const string that is used to access string resources in the block editor project
        /// </summary>
        public const string Resources = "Siemens.Welrator.PlcLanguages.BlockLogic.MenuService";

        /// <summary>
        /// Name of const string that is used to access string resources containing names of user interface elements in the block editor project
        /// </summary>
        public const string Properties = "Siemens.Welrator.PlcLanguages.BlockLogic._Resource.PropertiesNames";

        /// <summary>
        /// string constant to identify the retentivity feature
        /// </summary>
        public const string s_FeatureToggle_Retentivity = "Welrator-Lang-Retentivity";

        /// <summary>
        /// Name of property(flag) in 'block' property container: that indicates if the block is activated or not
        /// </summary>
        public const string s_IsActivatedPropertyName = "PlcLanguages.BlockLogic.Block.IsActivated";

        /// <summary>
        /// Name of property in 'block' property container: volatile size of DB
        /// </summary>
        public const string s_VolatileSizePropertyName = "PlcLanguages.BlockLogic.Block.VolatileSize";

        /// <summary>
        /// Name of property in 'block' property container: remaining volatile size of DB
        /// </summary>
        public const string s_RemainingVolatileSizePropertyName = "PlcLanguages.BlockLogic.Block.RemainingVolatileSize";

        /// <summary>
        /// Name of property in 'block' property container: retain enabled of DB
        /// </summary>
        public const string s_RetainEnabledPropertyName = "PlcLanguages.BlockLogic.Block.RetainEnabled";

        /// <summary>
        /// Name of property in 'block' property container: retain size of DB
        /// </summary>
        public const string s_RetainSizePropertyName = "PlcLanguages.BlockLogic.Block.RetainSize";

        /// <summary>
        /// Name of property in 'block' property container: remaining retain size of DB
        /// </summary>
        public const string s_RemainingRetainSizePropertyName = "PlcLanguages.BlockLogic.Block.RemainingRetainSize";

        /// <summary>
        /// Name of property in 'block' property container: ARRAY-DB lower bound of DB
        /// </summary>
        public const string s_ArrayDataBlockLowerBoundPropertyName = "PlcLanguages.BlockLogic.PlusDataBlock.ArrayDataBlockLowerBound";

        /// <summary>
        /// Name of property in 'block' property container: ARRAY-DB upper bound of DB
        /// </summary>
        public const string s_ArrayDataBlockUpperBoundPropertyName = "PlcLanguages.BlockLogic.PlusDataBlock.ArrayDataBlockUpperBound";

        /// <summary>
        /// Name of property in 'block' property container: ARRAY-DB data type of DB
        /// </summary>
        public const string s_ArrayDataBlockTypePropertyName = "PlcLanguages.BlockLogic.PlusDataBlock.ArrayDataBlockType";

        /// <summary>
        /// Name of property in 'block' property container: organization block data of DB
        /// </summary>
        public const string s_OrganizationBlockDataPropertyName = "PlcLanguages.BlockLogic.Block.OrganizationBlockData";

        /// <summary>
        /// Name of property in 'block' property container: loadable binaries for OB and FB
        /// </summary>
        public const string s_LoadableBinaryPropertyName = "PlcLanguages.BlockLogic.Block.LoadableBinaries";

        /// <summary>
        /// Name of property in 'block' property container: storing the code block user library element data in property page.
        /// </summary>
        public const string s_UserLibraryElementDataCodeBlockPropertyName = "PlcLanguages.BlockLogic.Block.CodeBlockUserLibraryElementData";

        /// <summary>
        /// Name of property in 'block' property container: storing the user userLibrary element data Datatypes (UDT) in property page
        /// </summary>
        public const string s_UserLibraryElementDataUserDatatypePropertyName = "PlcLanguages.BlockLogic.PLCDatatypes.UDTUserLibraryElementData";

        /// <summary>
        /// Name of property in 'block' property container: low latency attribute for OB
        /// </summary>
        public const string s_LowLatencyPropertyName = "PlcLanguages.BlockLogic.Block.LowLatency";

        /// <summary>
        /// Name of property of interface 'PropertyAccess' for property 'LowLatencyYesNo'
        /// </summary>
        public const string s_LowLatencyYesNo = "PlcLanguages.BlockLogic.Block.LowLatencyYesNo";

        /// <summary>
        /// Name of property in 'block' property container: assigned ProDiag FB
        /// </summary>
        public const string s_AssignedProDiagFB = "PlcLanguages.BlockLogic.Block.AssignedProDiagFB";

        /// <summary>
        /// Name of property in 'block' property container: simulation returning the value 'IsActive'
        /// </summary>
        public const string s_Simulation = "PlcLanguages.BlockLogic.CodeBlock.Simulation";

        /// <summary>
        /// Name of property in 'block' property container: support prohibited for simulated targets
        /// </summary>
        public const string s_SupportVPlc = "PlcLanguages.BlockLogic.CodeBlock.VirtualPlc";

        /// <summary>
        /// Global name of an ExpandoObject property that contains the ProjectVersion of a block
        /// </summary>
        public const string PropertyNameProjectVersion = "ProjectVersion";

        /// <summary>
        ///  Global name of an ExpandoObject property that contains the assigned CommonVersion which can be used in OTISAPI
        /// </summary>
        public const string PropertyNameGlobalSWChecksum = "Siemens.Welrator.PlcLanguages.Fingerprinting.ContainerChecksum";
    }
}
