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
		// The text lists' files name the value range (Effective) under other versions' names: the
		// list (NonDefault), its entries (Range), the range (Result), the tags' enums (Number) and
		// the import (UnsignedInt) mean the same range type.
		NonDefault = Effective,
		Number = Effective,
		Range = Effective,
		Result = Effective,
		UnsignedInt = Effective
	}
}
