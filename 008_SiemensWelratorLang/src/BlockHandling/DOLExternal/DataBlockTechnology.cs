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
        Engineering = 12,
        OPN = 13,
        Unknown = 14,
        Standard = StandardDB,
        TO = TechnologyDB,
        Nat = 15,
        Instance = 16,
        TA = 17,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        BRIVOBEX = 18,
        Classic = 19,
        DB = 20,
        DataBlockTechnologyUDB = 21,
        ECPLC = 22,
        ExtendedObject = 23,
        Function = 24,
        FunctionLegacy = 25,
        InstanceDb = 26,
        MultiInstance = 27,
        NONE = 28,
        Normal = 29,
        NotSpecified = 30,
        Optimized = 31,
        OptimizedAccess = 32,
        Regular = 33,
        SharedUdb = 34,
        SingleInstance = 35,
        Technological = 36,
        TechnologyDb = 37,
        Undefined = 38,
        // The data block of a process control object (named by the plus expansion).
        PCo = 39,
    }
}
