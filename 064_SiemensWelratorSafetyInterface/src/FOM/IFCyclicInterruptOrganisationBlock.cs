namespace Siemens.Welrator.Safety.Interface.FOM
{
    // An organisation block (its one implementer, 073's FCyclicInterruptOrganisationBlock, is an FOrganisationBlock); callers read
    // its CycleTime and Phaseshift.
    public interface IFCyclicInterruptOrganisationBlock : IFOrganisationBlock
    {
    }
}
