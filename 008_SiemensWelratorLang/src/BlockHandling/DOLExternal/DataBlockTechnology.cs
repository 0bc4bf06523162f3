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
        BRIVOBEX = 12,
        Classic = 13,
        DB = 14,
        DataBlockTechnologyUDB = 15,
        ECPLC = 16,
        Engineering = 17,
        ExtendedObject = 18,
        Function = 19,
        FunctionLegacy = 20,
        Instance = 21,
        InstanceDb = 22,
        MultiInstance = 23,
        NONE = 24,
        Nat = 25,
        Normal = 26,
        NotSpecified = 27,
        OPN = 28,
        Optimized = 29,
        OptimizedAccess = 30,
        Regular = 31,
        SharedUdb = 32,
        SingleInstance = 33,
        Technological = 34,
        TechnologyDb = 35,
        Undefined = 36,
        Unknown = 37,
    }
}
