using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.ConstantValueHandling
{
	/// <summary>Provides access to handling of Date-Constant-Values.</summary>
	public interface IDateConstantValueInfo : IConstantValueInfo
	{
		
		/// <summary>Provides the Date-value of the wrapped value.</summary>	
		/// <value>The Date-value.</value>
		ushort DateValue_Days { get; }
		
		/// <summary>Provides the Time in milliseconds  of the Date-Value.</summary>
		/// <value>The Time in MilliSeconds.</value>
		uint TimeOfDayValue_MS { get; }

		/// <summary>Provides the Time in nanoseconds of the Date-Value.</summary>
		/// <value>The Time in NanoSeconds.</value>
		ulong TimeOfDayValue_NS { get; }
	}
}
