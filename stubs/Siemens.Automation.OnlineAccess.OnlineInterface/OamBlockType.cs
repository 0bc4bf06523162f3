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
    }
}
