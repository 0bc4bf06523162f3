// Stands in for the host framework's domain model: the mnemonic (language of operand names) of a
// program. The parts handle it as a value; the PLC languages name its members under the spellings of
// their versions (German/DE/GERMAN, International/US/ENGLISH ...).
namespace Siemens.Automation.DomainModel
{
    public enum Mnemonic
    {
        German,
        International,
        Siemens,
        Undefined,
        Default,
        DE,
        AWL,
        IEC,
        GLOBAL,
        ENGLISH,
        GERMAN,
        IL,
        None,
        ASSIGNMENT,
        INTERNATIONAL,
        STL,
        Read,
        Unknown,
        DOL,
        UNDEFINED,
        ISO,
        Write,
        Int,
        Ger,
        CC,
        UNDEF,
        US,
        WELRATOR,
        UserLanguage,
        StandardAny,
        DEFAULT,
        NONE,
        P,
        E,
        Invalid,
        Uninitialized,
        UserDefined,
        Absolute,
        English,
        CONTACT,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        GetErstesOperandRechtsString = 40,
        // Members the RSE (parts 047, 048) names (values after the highest):
        SYMBOL = 41,
        AutomationSystemView = 42,
        // Members the S7-1500 trace (076) names (values after the highest, or aliases):
        iec = IEC,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        UseMnemonoc_IEC = 43,
    }
}
