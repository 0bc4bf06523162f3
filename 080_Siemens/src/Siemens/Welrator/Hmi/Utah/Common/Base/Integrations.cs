namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The names of the products a project can be integrated into.
	/// </summary>
	public static class Integrations
	{
		public const string STEP7 = "STEP7";
	}
}
