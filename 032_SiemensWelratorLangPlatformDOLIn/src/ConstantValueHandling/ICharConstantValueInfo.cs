using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.ConstantValueHandling
{
	/// <summary>Provides access to handling of "Character"-Constant-Values.</summary>
	public interface ICharConstantValueInfo : IConstantValueInfo
	{
		/// <summary>Gets the Wide Cahracter value.</summary>
		/// <value>The holded Wide Char value.</value>
		char WCharValue { get; }
		
		/// <summary>Gets the Character value.</summary>		
		/// <value>The holded Char value.</value>
		byte CharValue { get; }
	}
}
