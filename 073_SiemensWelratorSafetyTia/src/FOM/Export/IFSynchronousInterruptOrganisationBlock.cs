namespace Siemens.Welrator.Safety.Tia.FOM.Export
{
    public interface IFSynchronousInterruptOrganisationBlock
    {
    }
}
