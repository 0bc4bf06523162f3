using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.BlockHandling.DOLExternal
{
    /// <summary>
    /// Values run from 0x00 to 0x05; zero is undefined, and each member keeps an explicit code.
    /// </summary>
    [PublicUse]
    public enum DataBlockTechnology
    {
        Undef = 0x00,   /* undefined                     */
        StandardDB = 0x01,   /* standard data block              */
        TechnologyDB = 0x02,   /* technology data block   */
        AccessDB = 0x03,   /* array, structure, bitfield access  */
        DiagnosticDB = 0x04,   /* diagnostic or load block  */
        VariableLink = 0x05,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Undefined = 6,
        Regular = 7,
        Optimized = 8,
        OptimizedAccess = 9,
        NotSpecified = 10,
    }
}
