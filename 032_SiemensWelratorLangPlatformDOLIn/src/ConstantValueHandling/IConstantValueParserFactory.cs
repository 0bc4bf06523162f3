namespace Siemens.Welrator.Lang.Platform.DOLInternal.ConstantValueHandling
{
	/// <summary>Provides factory methods for creating constant value parsers.</summary>
	public interface IConstantValueParserFactory
	{
		/// <summary>Creates a constant value parser.</summary>
		IConstantValueParser CreateConstantValueParser();

		/// <summary>Creates a constant value parser for the TIA stack.</summary>
		IConstantValueParser CreateConstantValueParserWithTIACommonParser();

		/// <summary>Creates a constant value parser for the IEC stack.</summary>
		IConstantValueParser CreateConstantValueParserWithIECCommonParser();
	}
}
