namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// This Interface exposes information about compiling.
    /// </summary>
    public interface IFailsafeCompileInformation
    {
        /// <summary>
        /// Gets a value indicating whether a compile is active.
        /// </summary>
        bool IsActiveCompile { get; }
    }
}
