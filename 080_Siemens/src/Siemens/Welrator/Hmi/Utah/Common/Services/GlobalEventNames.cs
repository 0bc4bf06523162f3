namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// The names of the events of the event manager that all parts know.
	/// </summary>
	public static class GlobalEventNames
	{
		/// <summary>The language of the user interface changed.</summary>
		public const string CultureChanged = "CultureChanged";
	}
}
