namespace Siemens.Welrator.Safety.Interface.FOM
{
    // A cyclic interrupt OB is an F-OB (073's FCyclicInterruptOrganisationBlock derives FOrganisationBlock); callers read its CycleTime.
    public interface IFCyclicInterruptOrganisationBlock : IFOrganisationBlock
    {
    }
}
