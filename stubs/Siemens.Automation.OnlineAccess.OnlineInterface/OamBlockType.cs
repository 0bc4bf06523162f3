// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface enum OamBlockType, as the PLC languages name it.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public enum OamBlockType
    {
        DataBlock,
        DATABLOCK,
        SYSTEMDATABLOCK,
        CODEBLOCK,
        VFB,
        TECH_CODEBLOCK_OOC,
        TECH_CODEBLOCK_HI,
        TECH_CODEBLOCK_LO,
        NONE,
        DB,
        FB,
        FC,
        OB,
        TYPE_OB,
        TYPE_SDB,
        TYPE_UDT,
        TYPE_DB,
        TYPE_SYSDAT,
        SFB,
        SFC,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        Db = DB,
        Fb = FB,
        Fc = FC,
        Ob = OB,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        DataArray = 20,
        DataType = 21,
        FX = 22,
        Function = 23,
        FunctionBlock = 24,
        Organization = 25,
        SDB = 26,
        StructType = 27,
        SystemDb = 28,
        Variable = 29,
    }
}
