// Stands in for the host framework's Siemens.Automation.Utilities class yy_lex_dflt_ptr, as the PLC languages name it.
namespace Siemens.Automation.Utilities
{
    public class yy_lex_dflt_ptr
    {
    }
}
