namespace Siemens.TechTrace.Editor.Common
{
    internal static class ProductInfo
    {
        /// <summary>
        /// Returns the name of the product / the dlc.
        /// </summary>
        public static readonly string ProductName = "Siemens.TechTrace.Editor";

        /// <summary>
        /// Uses slashes as separators rather than the dotted form that the other prefixes use.
        /// </summary>
        public static readonly string SettingsPrefix = "Siemens/Simatic/TechTrace/";
        /// <summary>
        /// Returns the signal name prefix of the product / the dlc.
        /// </summary>
        public static readonly string SensorNamePrefix = "";

        public static readonly string ProductSpecificDirectory = "TechTrace";

        /// <summary>
        /// Every dotted prefix below derives from this value, so renaming ProductName changes all
        /// service, view, resource and settings identifiers at once.
        /// </summary>
        public static readonly string ProductNameDotted = ProductName + ".";
        /// <summary>
        /// Defines a prefix for services implemented within this DLC
        /// </summary>
        public static readonly string DlcServiceIdPrefix = ProductNameDotted;

        /// <summary>
        /// Defines a prefix for views implemented within this DLC
        /// </summary>
        public static readonly string ViewIdPrefix = ProductNameDotted;

        /// <summary>
        /// Defines a prefix for folders containing DLC resources like graphics, strings etc.
        /// </summary>
        public static readonly string FolderNamePrefix = ProductNameDotted;

        /// <summary>
        /// Defines a prefix for all resource assemblies ( dlc.strings, ...) within this DLC
        /// </summary>
        public static readonly string ResourceAssemblyNamePrefix = ProductNameDotted;

        /// <summary>
        /// Defines a prefix for strongly types types deriving from IObjectModel
        /// </summary>
        public static readonly string ObjectModelTypeNamePrefix = ProductNameDotted;

        /// <summary>
        /// Defines a prefix for strongly types interfaces deriving from IObjectModel
        /// </summary>
        public static readonly string ObjectModelInterfaceNamePrefix = ProductNameDotted;

        /// <summary>
        /// Defines a prefix for resources specific to this dlc, i.e embedded xml files, 
        /// list of carriers, json files, xaml files for views etc.
        /// </summary>
        public static readonly string ResourceNamePrefix = ProductNameDotted;

        /// <summary>
        /// Defines a prefix for application settings keys of this dlc.
        /// </summary>
        public static readonly string AppSettingsPrefix = ProductNameDotted;
    }
}
