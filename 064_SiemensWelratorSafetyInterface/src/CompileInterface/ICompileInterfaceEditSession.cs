using System;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.CompileInterface
{
    /// <summary>
    /// An edit of a block's compile interface: the interface stays in init state until the session is disposed; its
    /// members are got or created from their definitions (the members its implementer, 073's
    /// CompileInterfaceEditSession, has and its callers use).
    /// </summary>
    public interface ICompileInterfaceEditSession : IDisposable
    {
        ICompileInterfaceMember GetOrCreate(IVariableDefinition variableDefinition);
    }
}
