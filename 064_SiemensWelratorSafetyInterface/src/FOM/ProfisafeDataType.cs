namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Data types of a profisafe data structure.
    /// </summary>
    public enum ProfisafeDataType
    {
        /// <summary>
        /// The numeric values are fixed explicitly, so they must not be renumbered.
        /// </summary>
        Bool_8 = 0,
        Int = 1,
        DInt = 2,
        Real = 3,
        Composite = 4,
        U8U8 = 5,
        Undef = 6,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member;
        // the diverse module data structure's and the channel type's names of the BOOL byte, U8U8 and composite channels, and the
        // Profisafe data structure's Boolean, name those members).
        ANALOG_INOUT = 7,
        ANALOG_INPUT = 8,
        Bool = Bool_8,
        Boolean = Bool_8,
        DBool = 11,
        DDInt = 12,
        DINT = DInt,
        DUInt = 13,
        Dint = DInt,
        INT = Int,
        INTEGER = Int,
        LInt = 15,
        UInt = 16,
        USInt_USInt = U8U8,
        USInt_USInt_Real = Composite,
        Unknown = 19,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        None = 20,
    }
}
