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
    }
}
