namespace Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus
{
    /// <summary>
    /// The type of an MC7plus operand; numbered as UmPlusTypes.type (Module1.ConvertToPlusType).
    /// </summary>
    public enum PlusType
    {
        t_binary, t_bitstring, t_bool, t_byte, t_bytestring, t_char, t_count, t_dat, t_wstring, t_ddt,
        t_fb, t_fc, t_tin, t_int, t_lreal, t_ob, t_pointer, t_real, t_dint, t_s5time,
        t_sdb, t_sfb, t_sfc, t_string, t_struct, t_infty, t_time, t_tod, t_timer, t_tod_time,
        t_udint, t_uint, t_ulint, t_usint, t_void, t_word, t_in, t_out, t_inout, t_temp,
        t_constant, t_block, t_string2, t_counter, t_fbt, t_lword, t_local_1, t_local_2, t_local_4, t_local_8,
        t_local_pointer, t_parm_struct, t_any, t_variant, t_class, t_interface, t_uta, t_closure, t_dword, t_sint,
        t_lint, t_wchar, t_ltime, t_ltod, t_ldt, t_dtl, t_dt, t_db, t_udt, t_array,
        t_ref,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        ADR = 71,
        Bool = 72,
        Byte = 73,
        Char = 74,
        CharX = 75,
        DInt = 76,
        Index = 77,
        Int = 78,
        LABEL = 79,
        LReal = 80,
        NT_SIGNED = 81,
        NT_TIMER = 82,
        NT_UDINT = 83,
        NT_UNSIGNED = 84,
        Real = 85,
        SInt = 86,
        STRING = 87,
        Time = 88,
        UBYTE = 89,
        UCON = 90,
        UDInt = 91,
        UINT = 92,
        UInt = 93,
        UNSIGNED_16_FIXED_POINT_NUMBER = 94,
        USInt = 95,
        UWOR = 96,
        UnsignedInteger16 = 97,
        UnsignedInteger32 = 98,
        UnsignedInteger8 = 99,
        WChar = 100,
        WCharX = 101,
    }
}
