/*
 * Pairs IsResponsible, which tests whether a parser result and expected type suit this strategy,
 * with HandleTypeMismatch, which returns a new result.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.ConstantValueHandling
{
	public interface ITypeMismatchStrategy
	{
		ConstantValueParserResult HandleTypeMismatch(ConstantValueParserResult parserResult, TypeClass expectedType);

		bool IsResponsible(ConstantValueParserResult parserResult, TypeClass expectedType);
	}
}
