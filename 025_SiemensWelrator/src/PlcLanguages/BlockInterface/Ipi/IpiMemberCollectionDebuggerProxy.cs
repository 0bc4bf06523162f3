namespace Siemens.Welrator.PlcLanguages.BlockInterface.Ipi
{
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Linq;

  /// <summary>
  /// What the debugger shows of a container of IPI members: the members themselves.
  /// </summary>
  internal sealed class IpiMemberCollectionDebuggerProxy
  {
    private readonly IEnumerable<IpiMember> m_Members;

    public IpiMemberCollectionDebuggerProxy(IEnumerable<IpiMember> members)
    {
      m_Members = members;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
    public IpiMember[] Items => m_Members?.ToArray() ?? new IpiMember[0];
  }
}
