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
        ACCESS = 6,
        BRIVOBEX = 7,
        BtStandard = 8,
        BtTechnology = 9,
        BtTechnologyGeneric = 10,
        Classic = 11,
        DATA_BST_NORMAL = 12,
        DB = 13,
        DataBlockTechnologyUDB = 14,
        ECPLC = 15,
        Engineering = 16,
        ExtendedObject = 17,
        Function = 18,
        FunctionLegacy = 19,
        Instance = 20,
        InstanceDb = 21,
        MultiInstance = 22,
        NONE = 23,
        NOT_OPTIMIZED = 24,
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
