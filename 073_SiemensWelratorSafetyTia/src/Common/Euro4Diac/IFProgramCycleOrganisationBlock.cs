/*
 * This interface adds no members to IFOrganisationBlock beyond its base contract.
 */
namespace Siemens.Welrator.Safety.Tia.Common.Euro4Diac
{
    public interface IFProgramCycleOrganisationBlock : Siemens.Welrator.Safety.Interface.FOM.IFOrganisationBlock
    {
    }
}
