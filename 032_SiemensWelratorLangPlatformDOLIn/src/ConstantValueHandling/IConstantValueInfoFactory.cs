using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;


namespace Siemens.Welrator.Lang.Platform.DOLInternal.ConstantValueHandling
{
	/// <summary>
	/// Creates handling classes for concrete constant values.
	/// </summary>
	public interface IConstantValueInfoFactory
	{
		/// <summary>
		/// Creates a handling class for a constant value.
		/// </summary>
		/// <param name="type">The constant values type.</param>
		/// <param name="rawString">The raw value string.</param>
		ConstantValueParserResult ParseAndCreateConstant(TypeClass type, string rawString);
	}
}
