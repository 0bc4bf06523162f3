/*
 * Extension helpers that tell whether an interface access is a plain temporary and whether a
 * parsed initial value equals a given integer. Both throw ArgumentNullException when the receiver
 * is null.
 */
using System;

using Siemens.Welrator.Lang.BlockInterface.DOLExternal.Managed;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.GenericUtil;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    internal static class IdentExtensions
    {
        /// <summary>
        /// TEMP section and no id path?
        /// </summary>
        /// <param name="ia"></param>
        /// <returns>True if ia is a temp ident.</returns>
        /// <exception cref="ArgumentNullException">If ia is null.</exception>
        public static bool IsTemporary( this IInterfaceAccess ia )
        {
            if( ia == null )
                throw new ArgumentNullException( "ia" );

            // An access counts as temporary only when it has no id path and lies in the TEMP
            // section, so a TEMP access that has an id path yields false.
            var isTemp = ia.IdPath == null
                && ia.Section == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.TEMP;

            return isTemp;
        }

        public static bool IsEqual( this IInitInfo ii, ulong value )
        {
            if( ii == null )
                throw new System.ArgumentNullException( "ii" );

            // The hardware data type is first reduced to its base type class, and the cases below
            // are matched against that base type.
            switch( Lang.Types.DOLInternal.TypeSystem.HWOperandTypeMapping.HWTypeToBaseType( ii.DataType ) )
            {
                case TypeClass.BOOL:
                case TypeClass.BNOT:
                    // For bit types any nonzero value means true: value 5 equals a BoolValue of
                    // true, and value 0 equals false.
                    return ii.BoolValue == (value != 0);

                case TypeClass.INT:
                case TypeClass.BYTE:
                case TypeClass.WORD:
                case TypeClass.DINT:
                case TypeClass.DWORD:

                case TypeClass.REAL:
                case TypeClass.DATE:

                case TypeClass.S5Time:
                case TypeClass.TIME:
                case TypeClass.TIME_OF_DAY:

                case TypeClass.CHAR:

                case TypeClass.LREAL:

                case TypeClass.LTOD:

                case TypeClass.SINT:
                case TypeClass.USINT:
                case TypeClass.UINT:
                case TypeClass.UDINT:
                case TypeClass.LINT:
                case TypeClass.ULINT:

                case TypeClass.LWORD:
                case TypeClass.LDT:

                case TypeClass.WCHAR:
                case TypeClass.LTIME:
                    // Every scalar type listed above is compared by plain equality of the 64-bit
                    // Value64 against value.
                    return ii.Value64 == value;

                default:
                    // Base types not listed above never compare equal, whatever the value.
                    return false;
            }
        }

    }
}
