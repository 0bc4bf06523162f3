/*
 * Lists the kinds of value range a list can cover, with None at -1.
 */
namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Summary description for ListRange.
	/// </summary>
	public enum ListRange
	{
		None = -1,
		Decimal = 0,
		Binary  = 1,
		Bit = 2,
		Unknown = 3,
		NoRange = 4,
		Range = 5,
		Bits = 6,
		MaskedBits = 7,
		Varying = 8,
		/// <summary>
		/// Implicit numbering continues from Varying, so AlarmNumber is 9, Dynamic is 10, and so on
		/// up to ReachOne at 16.
		/// </summary>
		AlarmNumber,
		Dynamic,
		StandardRange,
		ULong,
		UShort,
		Free,
		Fixed,
		ReachOne
	}
}
