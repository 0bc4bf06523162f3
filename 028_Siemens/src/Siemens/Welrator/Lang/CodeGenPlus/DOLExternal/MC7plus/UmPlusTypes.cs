namespace Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus
{
    /// <summary>
    /// The native code generator's types; members 0 to 70 are numbered as PlusType.
    /// </summary>
    public static class UmPlusTypes
    {
        public enum type
        {
            t_binary, t_bitstring, t_bool, t_byte, t_bytestring, t_char, t_count, t_dat, t_wstring, t_ddt,
            t_fb, t_fc, t_tin, t_int, t_lreal, t_ob, t_pointer, t_real, t_dint, t_s5time,
            t_sdb, t_sfb, t_sfc, t_string, t_struct, t_infty, t_time, t_tod, t_timer, t_tod_time,
            t_udint, t_uint, t_ulint, t_usint, t_void, t_word, t_in, t_out, t_inout, t_temp,
            t_constant, t_block, t_string2, t_counter, t_fbt, t_lword, t_local_1, t_local_2, t_local_4, t_local_8,
            t_local_pointer, t_parm_struct, t_any, t_variant, t_class, t_interface, t_uta, t_closure, t_dword, t_sint,
            t_lint, t_wchar, t_ltime, t_ltod, t_ldt, t_dtl, t_dt, t_db, t_udt, t_array,
            t_ref
        }
    }
}
