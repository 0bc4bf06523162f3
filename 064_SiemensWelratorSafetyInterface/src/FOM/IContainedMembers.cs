namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// A container of data members (block and type interfaces, their sections, structured members): the member
    /// navigation of <see cref="IContainedMembersBase{T}"/> over <see cref="IFDataMember"/>, which all its
    /// implementers provide.
    /// </summary>
    public interface IContainedMembers : IContainedMembersBase<IFDataMember>
    {
    }
}
