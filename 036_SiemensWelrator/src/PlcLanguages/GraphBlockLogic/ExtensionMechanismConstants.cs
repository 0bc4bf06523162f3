namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
	/// <summary>
	/// Constants of the extension mechanism.
	/// </summary>
	public static class ExtensionMechanismConstants
	{
		/// <summary>
		/// Cross reference uid of the extension block ident.
		/// </summary>
		public const int ExtensionBlockIdentXRefUId = 200000;
	}
}
