/*
 * Turns a structural constant into an array or string boundary: kind, text and value are all read
 * from the constant on each access. A missing constant gives kind Undef, empty display, null value
 * and ConstNotFound from Check.
 */
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.StructuralConstants;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Common._TypeDataImpl
{
    /// <summary>A boundary given by a structural constant of the member's context; its value is the constant's.</summary>
    internal sealed class ConstantBoundary : Boundary
    {
        public ConstantBoundary(MemberContext context, IStructuralConstant baseConstant)
        {
            Context = context;
            BaseConstant = baseConstant;
        }

        public MemberContext Context { get; }

        /// <summary>The constant the boundary uses; null when it was not found.</summary>
        public IStructuralConstant BaseConstant { get; }

        public override BoundaryKind Kind
        {
            get
            {
                if (BaseConstant == null)
                {
                    return BoundaryKind.Undef;
                }
                switch (BaseConstant.ConstantKind)
                {
                    case ConstantKind.NamedValue:
                        return BoundaryKind.NamedValue;
                    case ConstantKind.GlobalConstant:
                        return BoundaryKind.GlobalConstant;
                    case ConstantKind.LocalConstant:
                        return BoundaryKind.LocalConstant;
                    default:
                        // Any other constant kind counts as local or global by its scope.
                        return BaseConstant.HasLocalScope ? BoundaryKind.LocalConstant : BoundaryKind.GlobalConstant;
                }
            }
        }

        /// <summary>
        /// Falls back to the name when the constant has no display text.
        /// </summary>
        public override string Display => BaseConstant?.Display ?? BaseConstant?.Name ?? string.Empty;

        public override string Value => BaseConstant?.Value;

        public override BoundaryError Check(int minValue, int maxValue)
        {
            if (BaseConstant == null)
            {
                return BoundaryError.ConstNotFound;
            }
            BoundaryError error = base.Check(minValue, maxValue);
            // A value like "abc" fails the base integer parse, so InvalidValue becomes
            // InvalidConstType; ValueOutsideRange passes through unchanged.
            return error == BoundaryError.InvalidValue ? BoundaryError.InvalidConstType : error;
        }

        /// <summary>The constant's name, or its value where constants of its scope are hidden.</summary>
        public override string GetDisplay(bool hideLocal, bool hideGlobal)
        {
            // Named values, global constants and an Undef kind all follow hideGlobal.
            bool hide = Kind == BoundaryKind.LocalConstant ? hideLocal : hideGlobal;
            // A constant without a value keeps showing its name even when its scope is hidden.
            return hide && Value != null ? Value : Display;
        }
    }
}
