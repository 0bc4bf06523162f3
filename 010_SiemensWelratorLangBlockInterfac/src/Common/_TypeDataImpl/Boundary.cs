using System.Globalization;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Common._TypeDataImpl
{
    /// <summary>
    /// A bound of an array dimension or the length of a string: a number, or the value of a local, global or
    /// named-value constant.
    /// </summary>
    internal abstract class Boundary : IBoundaryPrivate
    {
        public abstract BoundaryKind Kind { get; }

        /// <summary>The text the boundary is written with (the number or the constant's name).</summary>
        public abstract string Display { get; }

        /// <summary>The boundary's value as text; null while a constant has no value.</summary>
        public abstract string Value { get; }

        public bool IsNumeric => Kind == BoundaryKind.Numeric;

        public bool IsSymbolicConstantBoundary => !IsNumeric && Kind != BoundaryKind.Undef;

        public bool UsesConstants => IsSymbolicConstantBoundary;

        public bool UsesGlobalConstants => Kind == BoundaryKind.GlobalConstant || Kind == BoundaryKind.NamedValue;

        /// <summary>The value as a number; 0 when it is none.</summary>
        public int IntValue
        {
            get
            {
                int value;
                return TryGetInt(out value) ? value : 0;
            }
        }

        public virtual BoundaryError Check(int minValue, int maxValue)
        {
            int value;
            if (!TryGetInt(out value))
            {
                return BoundaryError.InvalidValue;
            }
            return value < minValue || value > maxValue ? BoundaryError.ValueOutsideRange : BoundaryError.None;
        }

        /// <summary>The boundary as a declaration shows it; the base shows <see cref="Display"/>.</summary>
        public virtual string GetDisplay(bool hideLocal, bool hideGlobal)
        {
            return Display;
        }

        public override string ToString()
        {
            return Display;
        }

        protected bool TryGetInt(out int value)
        {
            return int.TryParse(Value, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value);
        }
    }
}
