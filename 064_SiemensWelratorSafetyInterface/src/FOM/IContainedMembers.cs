namespace Siemens.Welrator.Safety.Interface.FOM
{
    // The members a block or type interface, a section or a data member contains (IBlockInterface and IFDataMember list
    // it beside IContainedMembersBase<IFDataMember>; 073's InterfaceBase and InterfaceSection implement those members).
    public interface IContainedMembers : IContainedMembersBase<IFDataMember>
    {
    }
}
