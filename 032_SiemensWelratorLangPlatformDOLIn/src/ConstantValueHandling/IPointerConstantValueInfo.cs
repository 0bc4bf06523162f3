using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.ConstantValueHandling
{
	/// <summary>Provides access to handling of Pointer-Constant-Values (P and ANY[P]).</summary>
	public interface IPointerConstantValueInfo : IConstantValueInfo
	{
		/// <summary>Provides the AnyPointer-value of the wrapped value (Type: ANY[P]).</summary>		
		S7Any AnyPtrValue { get; }
		
		/// <summary>Provides the Pointer-value of the wrapped value (Type: P).</summary>
		/// <value>The Pointer-value.</value>
		S7Pointer PointerValue { get; }
	}
}
