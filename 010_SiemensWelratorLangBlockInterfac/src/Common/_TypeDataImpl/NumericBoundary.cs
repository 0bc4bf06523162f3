using System.Globalization;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Common._TypeDataImpl
{
    /// <summary>A boundary written as a number.</summary>
    internal sealed class NumericBoundary : Boundary
    {
        private readonly int m_Value;

        public NumericBoundary(int value)
        {
            m_Value = value;
        }

        public override BoundaryKind Kind => BoundaryKind.Numeric;

        public override string Display => m_Value.ToString(CultureInfo.InvariantCulture);

        public override string Value => Display;

        /// <summary>The boundary for a number written as text (e.g. "-5"); null when the text is no number.</summary>
        public static NumericBoundary TryCreate(string input)
        {
            int value;
            return int.TryParse(input?.Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value)
                ? new NumericBoundary(value)
                : null;
        }
    }
}
