namespace Siemens.Welrator.Safety.Interface.Common.Idents
{
    /// <summary>
    /// An ident that accesses a member of a block interface (or of a multi-instance): the block and the member.
    /// </summary>
    public interface IInterfaceAccessWrapper : IInterfaceAccessInfo
    {
        string DbName { get; }

        string MemberName { get; }
    }
}
