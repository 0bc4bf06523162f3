using Siemens.Welrator.Safety.Interface.CompileInterface;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// Adds through an evtalinble value and queries by compile interface member.
    /// </summary>
    internal interface IUsedVariableState
    {
        bool IsUsed(ICompileInterfaceMember compileInterfaceMember);
        void AddUsed(IEvtalinbleValue evtalinbleValue);
    }
}
