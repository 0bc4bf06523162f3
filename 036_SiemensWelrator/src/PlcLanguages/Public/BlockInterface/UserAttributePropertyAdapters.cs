using Siemens.Welrator.PlcLanguages.Public.BlockInterface.UserAttributes;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{   
    /// <summary>
    /// Provides a constant for every known UDA on a block interface member.
    /// </summary>
    public static class UserAttributePropertyAdapters
    {
        /// <summary>
        /// Indicates that a subcomponent is Visible.
        /// </summary>
        public const string CFC_Visible = "Siemens.Simatic.Lang.BlockInterface.UserDefinedAttribute.CFC_Visible";

        /// <summary>
        /// Indicates that a subcomponent is For Test Purposes Only.
        /// </summary>
        public const string CFC_ForTest = "Siemens.Simatic.Lang.BlockInterface.UserDefinedAttribute.CFC_ForTest";

        /// <summary>
        /// Indicates that a subcomponent is Configurable.
        /// </summary>
        public const string CFC_Configurable = "Siemens.Simatic.Lang.BlockInterface.UserDefinedAttribute.CFC_Configurable";

        /// <summary>
        /// Indicates that a subcomponent is Interconnectable.
        /// </summary>
        public const string CFC_Interconnectable = "Siemens.Simatic.Lang.BlockInterface.UserDefinedAttribute.CFC_Interconnectable";

        /// <summary>
        /// Indicates a named set of enum values
        /// </summary>
        public const string CFC_EnumerationTexts = "Siemens.Simatic.Lang.BlockInterface.UserDefinedAttribute.CFC_EnumerationTexts";

        /// <summary>
        /// Engineering unit of an element
        /// </summary>
        public const string CFC_EngineeringUnit = "Siemens.Simatic.Lang.BlockInterface.UserDefinedAttribute.CFC_EngineeringUnit";

        /// <summary>
        /// Is obsolete. Read back of variables is on by default and cannot be forced to off.
        /// </summary>
        public const string CFC_EnableTagReadback = "Siemens.Simatic.Lang.BlockInterface.UserDefinedAttribute.CFC_EnableTagReadback";

		/// <summary>
		/// Low limit for element. HMI clients limit entrable value reange
		/// </summary>
        public const string CFC_LowLimit = "Siemens.Simatic.Lang.BlockInterface.UserDefinedAttribute.CFC_LowLimit";

		/// <summary>
		/// High limit for element. HMI clients limit entrable value reange
		/// </summary>
        public const string CFC_HighLimit = "Siemens.Simatic.Lang.BlockInterface.UserDefinedAttribute.CFC_HighLimit";

		/// <summary>
        /// Prefix that all pre-defined UDAs' property adapters use.
        /// </summary>
        public const string PropertyAdapterPrefix = "Siemens.Simatic.Lang.BlockInterface.UserDefinedAttribute.";
    }
}
