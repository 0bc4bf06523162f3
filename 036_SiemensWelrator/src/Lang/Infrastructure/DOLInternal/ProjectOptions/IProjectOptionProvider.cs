namespace Siemens.Welrator.Lang.Infrastructure.DOLInternal.ProjectOptions
{
    /// <summary>
    /// The project option provider, as its users call it.
    /// </summary>
    public interface IProjectOptionProvider
    {
    }
}
