namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
	/// <summary>
	/// Constants used for member manipulation quality assurance.
	/// </summary>
	public static class MemberConstants
	{
		/// <summary>
		/// Maximum length of member name (including ".").
		/// </summary>
		public const int MaxNameLength = 128;

		/// <summary>
		/// Maximum length of compatibility type.
		/// </summary>
		public const int MaxCompatibilityTypeLength = 128;

		/// <summary>
		/// Maximum length of member data type (excluding full type-path).
		/// </summary>
		public const int MaxTypeLength = 2048;

		/// <summary>
		/// Maximum length of interface in Language1.
		/// </summary>
		public const int MaxInputLength = 4096;

		/// <summary>
		/// The predefined member name
		/// </summary>
		public const string RetValMemberName = "Ret_Val";

		/// <summary>
		/// The predefined member name
		/// </summary>
		public const string BaseMemberName = "Base";

		/// <summary>
		/// The predefined member name
		/// </summary>
		public const string ThisMemberName = "THIS";

		/// <summary>
		/// The predefined member name for a header entry in the DB of the FBs
		/// </summary>
		public const string ArrayDBHeaderName = "Header";

		/// <summary>
		/// The special parameter name used in xref to hide the parameter from the operand list
		/// </summary>
		public const string HiddenMemberNameInXRef = " ";

		/// <summary>
		/// The special index which indicates an invalid parameter index
		/// </summary>
		public const int InvalidCallParameterIndex = -1;
	}
}
