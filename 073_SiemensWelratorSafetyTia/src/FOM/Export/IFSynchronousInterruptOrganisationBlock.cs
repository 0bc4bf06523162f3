/*
 * Adds no members to IFOrganisationBlock; it only names a narrower type.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.Export
{
    public interface IFSynchronousInterruptOrganisationBlock : Siemens.Welrator.Safety.Interface.FOM.IFOrganisationBlock
    {
    }
}
