namespace Siemens.Welrator.PlcLanguages.BlockInterface.Ipi
{
    /// <summary>
    /// Some constants to bind the predefined UI bindings in a consistent way.
    /// </summary>
    /// <remarks>
    /// Use of these constants will automatically adapt the member binding if there will 
    /// be changes in the future.
    /// </remarks>
    public static class IpiPropertyAdapterNames
    {
        /// <summary>
        /// Will fetch the member icon.
        /// </summary>
        public const string Icon = "Icon";

        /// <summary>
        /// Will fetch the final (overlayed) member icon.
        /// </summary>
        public const string FinalIcon = "FinalIcon";

        /// <summary>
        /// Will fetch the member name
        /// </summary>
        public const string Name = "PlcLanguages.BlockInterfaceService.Name";

        /// <summary>
        /// Will fetch the datatype of the member.
        /// </summary>
        public const string DataType = "PlcLanguages.BlockInterfaceService.Type";

        /// <summary>
        /// Will fetch the offset of the member.
        /// </summary>
        public const string Offset = "PlcLanguages.BlockInterfaceService.Offset";

        /// <summary>
        /// Will fetch the HMI visible state of the member.
        /// </summary>
        public const string HmiVisible = "PlcLanguages.BlockInterfaceService.HmiVisible";

        /// <summary>
        /// Will fetch the HMI accessible state of the member.
        /// </summary>
        public const string HmiAccessible = "PlcLanguages.BlockInterfaceService.HmiAccessible";

        /// <summary>
        /// Will fetch the HMI writable state of the member.
        /// </summary>
        public const string HmiWritable = "PlcLanguages.BlockInterfaceService.HmiWritable";

        /// <summary>
        /// Will fetch the comment of the member.
        /// </summary>
        public const string Comment = "PlcLanguages.BlockInterfaceService.Comment";

        /// <summary>
        /// if the IsDispayReadonly property of the given member is true, 
        /// this icon overlay should be applied to the member icon.
        /// </summary>
        public const string IconReadonlyOverlay = "DisplayReadOnly";
    }
}
