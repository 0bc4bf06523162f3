namespace Siemens.Welrator.Lang.Online.DomainModel
{
    /// <summary>
    /// The software block, as its users call it.
    /// </summary>
    public interface ISoftwareBlock
    {
    }
}
