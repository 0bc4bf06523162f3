namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// This has to be defined as enum due to performance aspects
	/// </summary>
	public enum RangeTypeId
	{
		/// <summary>
		/// Effective is 16, leaving a gap after the two default types.
		/// </summary>
		_Default = 0,		              //for global silver source code
		_Default2 = 1,		            
		Effective = 16, //Effective Type: Integer, Long,...
		Default = _Default,
		Default2 = _Default2,
		DefaultTypeRangeValues = 17,
		DefaultTypeRangeValues2,
		NoRange,
		NoRangeTrackingPrimaryValue,
		NonDefault,
		Number,
		Range,
		Result,
		UnsignedInt
	}
}
