namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Summary description for ListRange.
	/// </summary>
	public enum ListRange
	{
		/// <summary>
		/// None is -1 so that 0 stays Decimal.
		/// </summary>
		None = -1,
		Decimal = 0,
		Binary  = 1,
		Bit = 2
	}
}
