using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.ConstantValueHandling
{
	/// <summary>Provides access to handling of "Bool"-Constant-Values.</summary>
	public interface IBoolConstantValueInfo : IConstantValueInfo
	{
		
		/// <summary>Provides the "Bool"-value of the wrapped value.</summary>
		/// <value>The Bool-value.</value>
		bool BoolValue { get; }
	}
}
