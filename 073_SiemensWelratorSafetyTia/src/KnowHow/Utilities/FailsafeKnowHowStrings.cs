namespace Siemens.Welrator.Safety.Tia.KnowHow.Utilities
{
	/// <summary>
	/// User-facing strings of ExchangeFile area
	/// </summary>
	internal class FailsafeKnowHowStrings
	{
	}
}
