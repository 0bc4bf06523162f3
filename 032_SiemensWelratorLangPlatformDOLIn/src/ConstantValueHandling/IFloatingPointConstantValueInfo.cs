using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;


namespace Siemens.Welrator.Lang.Platform.DOLInternal.ConstantValueHandling
{
	/// <summary>Provides access to handling of FloatingPoint-Constant-Values.</summary>
	public interface IFloatingPointConstantValueInfo : IConstantValueInfo
	{
	
		/// <summary>Provides the LReal-value of the wrapped value.</summary>
		/// <value>The LReal-value.</value>
		double LRealValue { get; }
		
		/// <summary>Provides the Real-value of the wrapped value.</summary>
		/// <value>The Real-value.</value>
		float RealValue { get; }
	}
}
