using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.ConstantValueHandling
{
	/// <summary>
	/// A parser interface for constant values used for S7 symbol information.
	/// It introduces the structure provided by all extending interfaces used
	/// by S7 symbol information for constant value definition.
	/// </summary>
	public interface IConstantValueParser
	{
		/// <summary>Parses a constant value.</summary>
		/// <param name="value">The value to parse.</param>
		/// <param name="expectedType">Expected type.</param>
		/// <returns>
		/// A result set of a constant value parser stage.
		/// </returns>		
		ConstantValueParserResult Parse(string value, TypeClass expectedType = TypeClass.Undef);
	}
}
