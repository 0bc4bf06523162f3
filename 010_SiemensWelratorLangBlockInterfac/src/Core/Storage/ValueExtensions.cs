/*
 * Offers two helpers: an emptiness test for stored values and a mapping from ident types to
 * constant kinds.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    internal static class ValueExtensions
    {
        #region Value extensions

        public static bool IsNullOrEmpty(this Value value)
        {
            if (value == null)
            {
                return true;
            }

            // Bulk values carry no display text, so emptiness is judged by their byte array
            // instead.
            if (value.IsBulkValue)
            {
                var bulk = ((BulkValue) value).BulkValues;
                return bulk == null || bulk.Length == 0;
            }

            return string.IsNullOrEmpty(value.DisplayText);
        }

        #endregion

        #region IIdent helpers

        public static ConstantKind GetConstantKind(this IIdent ident)
        {
            // The first matching case wins, so an ident implementing INamedValueIdent counts as
            // NamedValue even if it is also a constant; any other ident gives Undef.
            switch (ident)
            {
                case INamedValueIdent _:
                    return ConstantKind.NamedValue;
                case IGlobalConstant _:
                    return ConstantKind.GlobalConstant;
                case ILocalConstant _:
                    return ConstantKind.LocalConstant;
            }
            return ConstantKind.Undef;
        }
        #endregion
    }
}
