// Stands in for the host framework's Siemens.Automation.Utilities interface yy_lex_dflt_ptr, as the PLC languages name it:
// the default lexer's face (the lexers' *_ptr faces are interfaces; yy_lex_dflt_obj derives from a lexer and implements it).
namespace Siemens.Automation.Utilities
{
    public interface yy_lex_dflt_ptr
    {
    }
}
