using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// An access to a named value (a constant of a named value type) as the parser reads it from an initial value: the path of the named value type, the value's name and the operand scope the ident is created in.
    /// </summary>
    public struct NamedValueAccess
    {
        public NamedValueAccess(string[] pathElements, string namedValueName, OperandScope scope)
        {
            PathElements = pathElements;
            NamedValueName = namedValueName;
            Scope = scope;
        }

        public string[] PathElements { get; }

        public string NamedValueName { get; }

        public OperandScope Scope { get; }
    }
}
