/*
 * Converts a PlusExternal.PlusType value into the UmPlusTypes.type member that has the same name,
 * using one switch inside the partial static class Module1. Both enums come from the PlusExternal
 * alias. The PlusInternal alias supplies only the exception thrown when a value has no case. The
 * method keeps no state and needs no call order, so any code in the generator that holds a
 * PlusType can call it.
 */
using System;
using PlusExternal = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using PlusInternal = Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;

namespace Siemens.Welrator.Lang.MC7Codegenerator
{
    static partial class Module1
    {
        /// <summary>
        /// Finds the matching UmPlusTypes.type through explicit case labels rather than a numeric
        /// cast, so the result stays correct even if the two enums number their members
        /// differently. A caller must be ready for MC7plusException, because any input the switch
        /// does not list is rejected rather than passed through. For example, aip(PlusType.t_dint)
        /// lands on the t_dint case and returns UmPlusTypes.type.t_dint.
        /// </summary>
        internal static PlusExternal.UmPlusTypes.type aip(PlusExternal.PlusType type)
        {
            // Every case label must be a distinct constant. If two PlusType members ever shared an
            // underlying value, their labels here would collide and the switch would not compile,
            // which keeps the pairing one to one. The order of the cases does not affect the
            // result.
            switch (type)
            {
                // The cases pair names one for one. When a member is added to PlusType, a matching
                // case must be added here, or the new value reaches the default branch and throws
                // at run time.
                case PlusExternal.PlusType.t_binary:
                    return PlusExternal.UmPlusTypes.type.t_binary;
                case PlusExternal.PlusType.t_bitstring:
                    return PlusExternal.UmPlusTypes.type.t_bitstring;
                case PlusExternal.PlusType.t_bool:
                    return PlusExternal.UmPlusTypes.type.t_bool;
                case PlusExternal.PlusType.t_byte:
                    return PlusExternal.UmPlusTypes.type.t_byte;
                case PlusExternal.PlusType.t_bytestring:
                    return PlusExternal.UmPlusTypes.type.t_bytestring;
                case PlusExternal.PlusType.t_char:
                    return PlusExternal.UmPlusTypes.type.t_char;
                case PlusExternal.PlusType.t_count:
                    return PlusExternal.UmPlusTypes.type.t_count;
                case PlusExternal.PlusType.t_dat:
                    return PlusExternal.UmPlusTypes.type.t_dat;
                case PlusExternal.PlusType.t_wstring:
                    return PlusExternal.UmPlusTypes.type.t_wstring;
                case PlusExternal.PlusType.t_ddt:
                    return PlusExternal.UmPlusTypes.type.t_ddt;
                case PlusExternal.PlusType.t_fb:
                    return PlusExternal.UmPlusTypes.type.t_fb;
                case PlusExternal.PlusType.t_fc:
                    return PlusExternal.UmPlusTypes.type.t_fc;
                case PlusExternal.PlusType.t_tin:
                    return PlusExternal.UmPlusTypes.type.t_tin;
                case PlusExternal.PlusType.t_int:
                    return PlusExternal.UmPlusTypes.type.t_int;
                case PlusExternal.PlusType.t_lreal:
                    return PlusExternal.UmPlusTypes.type.t_lreal;
                case PlusExternal.PlusType.t_ob:
                    return PlusExternal.UmPlusTypes.type.t_ob;
                case PlusExternal.PlusType.t_pointer:
                    return PlusExternal.UmPlusTypes.type.t_pointer;
                case PlusExternal.PlusType.t_real:
                    return PlusExternal.UmPlusTypes.type.t_real;
                case PlusExternal.PlusType.t_dint:
                    return PlusExternal.UmPlusTypes.type.t_dint;
                case PlusExternal.PlusType.t_s5time:
                    return PlusExternal.UmPlusTypes.type.t_s5time;
                case PlusExternal.PlusType.t_sdb:
                    return PlusExternal.UmPlusTypes.type.t_sdb;
                case PlusExternal.PlusType.t_sfb:
                    return PlusExternal.UmPlusTypes.type.t_sfb;
                case PlusExternal.PlusType.t_sfc:
                    return PlusExternal.UmPlusTypes.type.t_sfc;
                case PlusExternal.PlusType.t_string:
                    return PlusExternal.UmPlusTypes.type.t_string;
                case PlusExternal.PlusType.t_struct:
                    return PlusExternal.UmPlusTypes.type.t_struct;
                case PlusExternal.PlusType.t_infty:
                    return PlusExternal.UmPlusTypes.type.t_infty;
                case PlusExternal.PlusType.t_time:
                    return PlusExternal.UmPlusTypes.type.t_time;
                case PlusExternal.PlusType.t_tod:
                    return PlusExternal.UmPlusTypes.type.t_tod;
                case PlusExternal.PlusType.t_timer:
                    return PlusExternal.UmPlusTypes.type.t_timer;
                case PlusExternal.PlusType.t_tod_time:
                    return PlusExternal.UmPlusTypes.type.t_tod_time;
                case PlusExternal.PlusType.t_udint:
                    return PlusExternal.UmPlusTypes.type.t_udint;
                case PlusExternal.PlusType.t_uint:
                    return PlusExternal.UmPlusTypes.type.t_uint;
                case PlusExternal.PlusType.t_ulint:
                    return PlusExternal.UmPlusTypes.type.t_ulint;
                case PlusExternal.PlusType.t_usint:
                    return PlusExternal.UmPlusTypes.type.t_usint;
                case PlusExternal.PlusType.t_void:
                    return PlusExternal.UmPlusTypes.type.t_void;
                case PlusExternal.PlusType.t_word:
                    return PlusExternal.UmPlusTypes.type.t_word;
                // The entries from t_in through t_constant are mapped the same way as the data
                // types above, with no special handling, so callers get the same-named UmPlusTypes
                // member for these as well.
                case PlusExternal.PlusType.t_in:
                    return PlusExternal.UmPlusTypes.type.t_in;
                case PlusExternal.PlusType.t_out:
                    return PlusExternal.UmPlusTypes.type.t_out;
                case PlusExternal.PlusType.t_inout:
                    return PlusExternal.UmPlusTypes.type.t_inout;
                case PlusExternal.PlusType.t_temp:
                    return PlusExternal.UmPlusTypes.type.t_temp;
                case PlusExternal.PlusType.t_constant:
                    return PlusExternal.UmPlusTypes.type.t_constant;
                case PlusExternal.PlusType.t_block:
                    return PlusExternal.UmPlusTypes.type.t_block;
                case PlusExternal.PlusType.t_string2:
                    return PlusExternal.UmPlusTypes.type.t_string2;
                case PlusExternal.PlusType.t_counter:
                    return PlusExternal.UmPlusTypes.type.t_counter;
                case PlusExternal.PlusType.t_fbt:
                    return PlusExternal.UmPlusTypes.type.t_fbt;
                case PlusExternal.PlusType.t_lword:
                    return PlusExternal.UmPlusTypes.type.t_lword;
                // The t_local_ entries and t_local_pointer each map to their own same-named
                // member. The number in each name is kept as it stands and is not used in any
                // computation here.
                case PlusExternal.PlusType.t_local_1:
                    return PlusExternal.UmPlusTypes.type.t_local_1;
                case PlusExternal.PlusType.t_local_2:
                    return PlusExternal.UmPlusTypes.type.t_local_2;
                case PlusExternal.PlusType.t_local_4:
                    return PlusExternal.UmPlusTypes.type.t_local_4;
                case PlusExternal.PlusType.t_local_8:
                    return PlusExternal.UmPlusTypes.type.t_local_8;
                case PlusExternal.PlusType.t_local_pointer:
                    return PlusExternal.UmPlusTypes.type.t_local_pointer;
                case PlusExternal.PlusType.t_parm_struct:
                    return PlusExternal.UmPlusTypes.type.t_parm_struct;
                // t_any and t_variant are separate cases and are not merged, so each returns its
                // own member.
                case PlusExternal.PlusType.t_any:
                    return PlusExternal.UmPlusTypes.type.t_any;
                case PlusExternal.PlusType.t_variant:
                    return PlusExternal.UmPlusTypes.type.t_variant;
                case PlusExternal.PlusType.t_class:
                    return PlusExternal.UmPlusTypes.type.t_class;
                case PlusExternal.PlusType.t_interface:
                    return PlusExternal.UmPlusTypes.type.t_interface;
                case PlusExternal.PlusType.t_uta:
                    return PlusExternal.UmPlusTypes.type.t_uta;
                case PlusExternal.PlusType.t_closure:
                    return PlusExternal.UmPlusTypes.type.t_closure;
                case PlusExternal.PlusType.t_dword:
                    return PlusExternal.UmPlusTypes.type.t_dword;
                case PlusExternal.PlusType.t_sint:
                    return PlusExternal.UmPlusTypes.type.t_sint;
                case PlusExternal.PlusType.t_lint:
                    return PlusExternal.UmPlusTypes.type.t_lint;
                case PlusExternal.PlusType.t_wchar:
                    return PlusExternal.UmPlusTypes.type.t_wchar;
                case PlusExternal.PlusType.t_ltime:
                    return PlusExternal.UmPlusTypes.type.t_ltime;
                case PlusExternal.PlusType.t_ltod:
                    return PlusExternal.UmPlusTypes.type.t_ltod;
                case PlusExternal.PlusType.t_ldt:
                    return PlusExternal.UmPlusTypes.type.t_ldt;
                case PlusExternal.PlusType.t_dtl:
                    return PlusExternal.UmPlusTypes.type.t_dtl;
                case PlusExternal.PlusType.t_dt:
                    return PlusExternal.UmPlusTypes.type.t_dt;
                case PlusExternal.PlusType.t_db:
                    return PlusExternal.UmPlusTypes.type.t_db;
                case PlusExternal.PlusType.t_udt:
                    return PlusExternal.UmPlusTypes.type.t_udt;
                // t_array and t_ref, like t_struct earlier, map only the type tag. No element or
                // target type is examined, because the method receives nothing but the enum value.
                case PlusExternal.PlusType.t_array:
                    return PlusExternal.UmPlusTypes.type.t_array;
                case PlusExternal.PlusType.t_ref:
                    return PlusExternal.UmPlusTypes.type.t_ref;
                // This branch is reached by any PlusType value with no case above, including a
                // value made by casting an integer that matches none of the listed labels.
                default:
                    // The exception carries only a fixed message, so a caller that needs to report
                    // which type failed must keep the input value itself. Throwing instead of
                    // returning a fallback prevents an unmapped type from silently becoming some
                    // other UmPlusTypes member further down the code generator.
                    throw new PlusInternal.MC7plusException("Enum value not handled");
            }
        }
    }
}
