namespace Siemens.Welrator.Hmi.Utah.Text
{

	/// <summary>
	/// Summary description for IRange.
	/// </summary>
	public interface IRange
	{
		// Interface to get and set the from value of a tag alarm range.
		int From { get; set;}

		// Interface to get and set the to value of a tag alarm range.
		int To { get; set;}

		// Interface to get and set the range type which is used by the tagAlarmRange object.
		RangeTypeId RangeType { get; set;}

		// Sets the range to the specified range type and the from and to values.
		void SetRange(RangeTypeId rangeType, int from, int to );

		// Converts the range type, from and to values to a string in the format required for storing and reading values from nortavel.
		string ToString();

		/// <summary>
		/// Text form of the range, read only, separate from the storage format given by ToString.
		/// </summary>
		string Text { get; }
	}
}
