/*
 * Numeric parsing entry that takes the raw string, the value with its type prefix removed, the
 * expected type and the prefix's type.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.ConstantValueHandling
{
	public interface INumericConstantValueParser:IConstantValueParser
	{
		ConstantValueParserResult ParseNumericValue(
			string rawString,
			string valueWithoutTypePrefix,
			TypeClass expectedType,
			TypeClass parsedTypePrefix);
	}
}
