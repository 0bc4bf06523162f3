using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.ConstantValueHandling
{
	/// <summary>Provides access to handling of DateAndTime-Constant-Values (DT).</summary>
	public interface IDateAndTimeConstantValueInfo : IConstantValueInfo
	{
		
		/// <summary>Provides the DateAndLTime-value of the wrapped value.</summary>		
		/// <value>The DateAndLTime-value.</value>
		S7DateLTime DateAndLTimeValue { get; }
		
		/// <summary>Provides the DateAndTime-value of the wrapped value.</summary>
		/// <value>The DateAndTime-value.</value>
		S7DateTime DateAndTimeValue { get; }
	}
}
