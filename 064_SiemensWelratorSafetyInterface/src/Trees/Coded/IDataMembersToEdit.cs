using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.CompileInterface;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// The data members of an evaluable that may be edited while this is held; disposing it ends the edit.
    /// </summary>
    public interface IDataMembersToEdit : IEnumerable<ICompileInterfaceMember>, IDisposable
    {
    }
}
