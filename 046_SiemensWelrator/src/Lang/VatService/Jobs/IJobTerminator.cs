namespace Siemens.Welrator.Lang.VatService.Jobs
{
    /// <summary>
    /// The job terminator, as its users call it.
    /// </summary>
    public interface IJobTerminator
    {
    }
}
