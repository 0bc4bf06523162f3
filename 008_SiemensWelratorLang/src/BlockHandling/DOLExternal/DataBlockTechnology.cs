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
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        ACCESS = 6,
        BtStandard = 7,
        BtTechnology = 8,
        BtTechnologyGeneric = 9,
        DATA_BST_NORMAL = 10,
        NOT_OPTIMIZED = 11,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Undefined = 12,
        Regular = 13,
        Optimized = 14,
        OptimizedAccess = 15,
        NotSpecified = 16,
    }
}
