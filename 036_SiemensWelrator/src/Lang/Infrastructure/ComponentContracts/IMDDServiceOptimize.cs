namespace Siemens.Welrator.Lang.Infrastructure.ComponentContracts
{
    /// <summary>
    /// The mddservice optimize, as its users call it.
    /// </summary>
    public interface IMDDServiceOptimize
    {
    }
}
