namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Represents the common data folder of a project.
    /// </summary>
    public interface IProjectCommonFolder : IFolder
    {
        /// <summary>
        /// Tells whether the common data folder contains an instruction profile.
        /// </summary>
        bool HasInstructionProfile { get; }
    }
}
