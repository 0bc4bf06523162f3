namespace Siemens.Welrator.Safety.UI.PropertyAdapter.TypeConverters
{
    using System;

    /// <summary>
    /// Converter class that converts a Guid value to a string
    /// and vice versa.
    /// </summary>
    internal class GuidTypeConverter : TypeCoverterBase<Guid, string>
    {
        #region TypeCoverterBase
        protected override Guid ConvertFrom(string value)
        {
            Guid guidValue;
            // Invalid text becomes Guid.Empty instead of throwing; GuidValueValidator then rejects
            // it.
            if (!Guid.TryParse(value, out guidValue))
            {
                return Guid.Empty;
            }
            return guidValue;
        }

        protected override string ConvertTo(Guid value)
        {
            // Uses the default "D" format, e.g. "00000000-0000-0000-0000-000000000000".
            return value.ToString();
        }
        #endregion
    }
}
