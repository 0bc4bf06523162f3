namespace Siemens.Welrator.Safety.Interface.FOM
{
    public interface IFCyclicInterruptOrganisationBlock : IFOrganisationBlock
    {
    }
}
