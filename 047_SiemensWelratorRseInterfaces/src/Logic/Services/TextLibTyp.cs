namespace Siemens.Welrator.Rse.Interfaces.Logic.Services
{
    /// <summary>
    /// Type of the textlibrary
    /// </summary>
    public enum TextLibTyp
    {
        /// <summary>
        /// Siemens textlibrary, Siemens ErrTextLib
        /// </summary>
        ErrTextLib = 0,

        /// <summary>
        /// Siemens textlibrary, Siemens DS1
        /// </summary>
        DS1,

        /// <summary>
        /// Siemens textlibrary, Siemens ErrTextLibExt
        /// </summary>
        ErrTextLibExt,

        /// <summary>
        /// Manufacturer specific
        /// </summary>
        ManufacturerSpecific
    }
}
