namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// The clipboard formats of the program.
	/// </summary>
	public static class UtahDataFormats
	{
		/// <summary>The objects copied by the program's formatter (a mini project).</summary>
		public const string Formatter = "Siemens.Welrator.Hmi.Utah.Formatter";
	}
}
