namespace Siemens.Welrator.Safety.UI.PropertyAdapter.TypeConverters
{
    /// <summary>
    /// Converter class that converts a time out value to a string
    /// and vice versa.
    /// </summary>
    internal class TimeOutTypeConverter : TypeCoverterBase<int, string>
    {
        protected override int ConvertFrom(string value)
        {
            // Throws FormatException or OverflowException on invalid input and uses the current
            // culture.
            return int.Parse(value);
        }

        protected override string ConvertTo(int value)
        {
            return value.ToString();
        }
    }
}
