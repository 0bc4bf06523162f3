using System;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
	/// <summary>
	/// predefined user attribute names (UDAs)
	/// </summary>
	public static class UserAttribute
	{
		/// <summary>
		/// Indicates that a subcomponent is Visible.
		/// </summary>
		public const string S7_Visible = "CFC_Visible";

		/// <summary>
		/// Indicates that a subcomponent is For Test Purposes Only.
		/// </summary>
		public const string S7_Test = "CFC_ForTest";

		/// <summary>
		/// Indicates that a subcomponent is Configurable.
		/// </summary>
		public const string S7_Param = "CFC_Configurable";

		/// <summary>
		/// Indicates that a subcomponent is Interconnectable.
		/// </summary>
		public const string S7_Link = "CFC_Interconnectable";

		/// <summary>
		/// Indicates a named set of enum values
		/// </summary>
		public const string S7_EnumerationReference = "CFC_EnumerationTexts";

		/// <summary>
		/// Engineering unit of an element
		/// </summary>
		public const string S7_EngineeringUnit = "CFC_EngineeringUnit";

		/// <summary>
		/// Is obsolete. Read back of variables is on by default and cannot be forced to off.
		/// </summary>
		public const string S7_ReadbackOfVariables = "CFC_EnableTagReadback";

        /// <summary>
        /// Is obsolete. Read back of variables is on by default and cannot be forced to off.
        /// </summary>
        public const string S7_EnableVariableReadback = "PlcLanguages.BlockInterfaceService.ClientAttributes.S7_EnableVariableReadback";

		/// <summary>
		/// S7-HMI Attribute. Low limit for element. HMI clients limit entrable value reange
		/// </summary>
		public const string S7_LowLimit = "CFC_LowLimit";

		/// <summary>
		/// S7-HMI Attribute. High limit for element. HMI clients limit entrable value reange
		/// </summary>
		public const string S7_HighLimit = "CFC_HighLimit";

        /// <summary>
        /// Options for the visibility of the block icons.
        /// </summary>
        public const string S7_BlockAppearance = "PlcLanguages.BlockInterfaceService.ClientAttributes.S7_BlockAppearance";

        /// <summary>
        /// Options for the visibility of the paramter fields of the block icons.
        /// </summary>
		public const string S7_HiddenAssignment = "S7_HiddenAssignment";

        /// <summary>
        /// Options for the pre-defined assignment of block icons.
        /// </summary>
        public const string S7_PredefinedAssignment = "S7_PredefinedAssignment";

        /// <summary>
        /// Shows the block icon parameter field if differs.
        /// </summary>
        public const string S7_ShowAssignmentIfParamsNotIdentical = "S7_ShowAssignmentIfParamsNotIdentical";

        /// <summary>
        /// Prefix for the common property adapters, which can be used on all clients.
        /// Include ClientAttributes, which are intended for technologically clients only.
        /// Others are for the common block interface bearing the predefined atributes.
        /// </summary>
        public const string CommonPropertyAdapterPrefix = "PlcLanguages.BlockInterfaceService.";

        /// <summary>
		/// Prefix that all pre-defined S7 property adapters use.
		/// </summary>
        public const string PropertyAdapterPrefix = "PlcLanguages.BlockInterfaceService.ClientAttributes.";

		/// <summary>
		/// Prefix of HMI attribute names.
		/// </summary>
		public const string HMIAttribute = "S7_";

		/// <summary>
		/// Prefix that all user defined attributes use.
		/// </summary>
		/// <remarks>
		/// <para>The following UDAs are SIMATIC HMI specific attributes.</para>
		/// <list type="bullet">
		/// <item>CFC_Visible</item>
		/// <item>CFC_ForTest</item>
		/// <item>CFC_Configurable</item>
		/// <item>CFC_Interconnectable</item>
		/// <item>CFC_EnumerationTexts</item>
		/// <item>CFC_EngineeringUnit</item>
		/// <item>CFC_EnableTagReadback</item>
		/// <item>CFC_LowLimit/CFC_HighLimit (obsolete)</item>
		/// </list>
		/// </remarks>
		public const string UDAAttribute = "CFC_";
	}
}
