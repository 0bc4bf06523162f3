using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Common._TypeDataImpl
{
    /// <summary>A dimension of an array: its lower and upper boundary, or "*" for a dynamic dimension.</summary>
    internal sealed class Dimension : IDimension
    {
        private const int c_SmallLimit = 32767;

        /// <summary>The dynamic dimension ("*"): its bounds are known only at runtime.</summary>
        public static readonly Dimension DynamicDimension = new Dimension(null, null);

        public Dimension(Boundary lower, Boundary upper)
        {
            Lower = lower;
            Upper = upper;
        }

        public Dimension(int lowerBound, int upperBound)
            : this(new NumericBoundary(lowerBound), new NumericBoundary(upperBound))
        {
        }

        public Boundary Lower { get; }

        public Boundary Upper { get; }

        public IBoundary LowerBoundary => Lower;

        public IBoundary UpperBoundary => Upper;

        public bool IsDynamic => Lower == null && Upper == null;

        /// <summary>Whether a boundary is a symbolic constant.</summary>
        public bool UsesConstants => (Lower?.UsesConstants ?? false) || (Upper?.UsesConstants ?? false);

        /// <summary>Whether a boundary is a global constant or a named value.</summary>
        public bool UsesGlobalConstants => (Lower?.UsesGlobalConstants ?? false) || (Upper?.UsesGlobalConstants ?? false);

        public int LowerBound => Lower?.IntValue ?? 0;

        public int UpperBound => Upper?.IntValue ?? 0;

        /// <summary>
        /// Whether the bounds have values in range (with small array limits -32768..32767) and the upper one is
        /// not below the lower one; a dynamic dimension is always valid.
        /// </summary>
        public DimensionError Check(bool smallArrayLimits)
        {
            if (IsDynamic)
            {
                return DimensionError.None;
            }
            int min = smallArrayLimits ? -c_SmallLimit - 1 : int.MinValue;
            int max = smallArrayLimits ? c_SmallLimit : int.MaxValue;
            DimensionError error = ToDimensionError(Lower.Check(min, max), DimensionError.LowerBoundOutsideRange);
            if (error == DimensionError.None)
            {
                error = ToDimensionError(Upper.Check(min, max), DimensionError.UpperBoundOutsideRange);
            }
            if (error == DimensionError.None && UpperBound < LowerBound)
            {
                error = DimensionError.UpperBoundLower;
            }
            return error;
        }

        /// <summary>
        /// As <see cref="Check(bool)"/>; <paramref name="constName"/> is the name of the constant of the
        /// boundary found wrong (null when that boundary is numeric or none is).
        /// </summary>
        public DimensionError Check(bool smallArrayLimits, out string constName)
        {
            constName = null;
            DimensionError error = Check(smallArrayLimits);
            if (error != DimensionError.None && error != DimensionError.UpperBoundLower)
            {
                int min = smallArrayLimits ? -c_SmallLimit - 1 : int.MinValue;
                int max = smallArrayLimits ? c_SmallLimit : int.MaxValue;
                Boundary wrong = Lower.Check(min, max) != BoundaryError.None ? Lower : Upper;
                if (wrong.UsesConstants)
                {
                    constName = wrong.Display;
                }
            }
            return error;
        }

        /// <summary>"lower..upper" as a declaration writes it, or "*".</summary>
        public string GetDisplay(bool hideLocal, bool hideGlobal)
        {
            return IsDynamic ? "*" : Lower.GetDisplay(hideLocal, hideGlobal) + ".." + Upper.GetDisplay(hideLocal, hideGlobal);
        }

        public override string ToString()
        {
            return GetDisplay(false, false);
        }

        private static DimensionError ToDimensionError(BoundaryError error, DimensionError outsideRange)
        {
            switch (error)
            {
                case BoundaryError.None:
                    return DimensionError.None;
                case BoundaryError.ConstNotFound:
                    return DimensionError.ConstNotFound;
                case BoundaryError.InvalidConst:
                    return DimensionError.InvalidConstant;
                case BoundaryError.InvalidConstType:
                    return DimensionError.InvalidConstType;
                default:
                    return outsideRange;
            }
        }
    }
}
