namespace Siemens.Welrator.Lang.Infrastructure.DOLInternal.ProjectOptions
{
    /// <summary>
    /// The project option, as its users call it.
    /// </summary>
    public interface IProjectOption
    {
    }
}
