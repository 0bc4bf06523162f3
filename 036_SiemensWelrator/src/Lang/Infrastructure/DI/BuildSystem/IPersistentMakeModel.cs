namespace Siemens.Welrator.Lang.Infrastructure.DI.BuildSystem
{
    /// <summary>
    /// The make model of one software target as the persistent make model store hands it out.
    /// </summary>
    public interface IPersistentMakeModel
    {
    }
}
