namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    /// <summary>
    /// Provides information about  a system component..
    /// </summary>
    public interface IComponentInfo
    {
        /// <summary>
        /// Gets the version.
        /// </summary>
        string Version { get; }
    }
}
