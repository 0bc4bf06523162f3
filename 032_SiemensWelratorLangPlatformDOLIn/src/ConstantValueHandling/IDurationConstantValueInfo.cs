using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.ConstantValueHandling
{
	/// <summary>Provides access to handling of Duration-Constant-Values.</summary>
	public interface IDurationConstantValueInfo : IConstantValueInfo
	{
		
		/// <summary>Provides the Duration-value of the wrapped value with nanosecond resolution.</summary>
		/// <value>The Duration-value.</value>
		long LTimeValue { get; }
	
		/// <summary>Provides the Duration -value of the wrapped value with millisecond resolution.</summary>
		/// <value>The Duration-value.</value>
		int TimeValue { get; }
		
		/// <summary>Provides the S5Time-value of the wrapped value</summary>
		/// <value>The S5Time-value.</value>
		ushort S5TimeValue { get; }
	}
}
