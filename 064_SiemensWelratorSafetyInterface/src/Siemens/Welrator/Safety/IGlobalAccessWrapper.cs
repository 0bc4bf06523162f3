namespace Siemens.Welrator.Safety
{
    /// <summary>
    /// An ident that accesses a member of a global data block: the block and the member.
    /// </summary>
    public interface IGlobalAccessWrapper : Siemens.Welrator.Safety.Interface.Common.Idents.IInterfaceAccessInfo
    {
        string DbName { get; }

        string MemberName { get; }
    }
}
