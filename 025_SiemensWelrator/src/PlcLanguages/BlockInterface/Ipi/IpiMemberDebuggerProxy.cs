namespace Siemens.Welrator.PlcLanguages.BlockInterface.Ipi
{
  using System.Diagnostics;
  using System.Linq;

  /// <summary>
  /// What the debugger shows of an IPI member: its name and its sub-members.
  /// </summary>
  internal sealed class IpiMemberDebuggerProxy
  {
    private readonly IpiMemberBase m_Member;

    public IpiMemberDebuggerProxy(IpiMemberBase member)
    {
      m_Member = member;
    }

    public string Name => m_Member?.Name;

    [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
    public IpiMember[] Children => m_Member?.ToArray() ?? new IpiMember[0];
  }
}
