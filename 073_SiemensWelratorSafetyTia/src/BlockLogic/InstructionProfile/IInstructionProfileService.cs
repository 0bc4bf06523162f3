namespace Siemens.Welrator.Safety.Tia.BlockLogic.InstructionProfile
{
    /// <summary>
    /// Interface for checking the state of installed instruction profiles.
    /// </summary>
    public interface IInstructionProfileService
    {
        /// <summary>
        /// Checks if the instruction profile with the given name is active.
        /// </summary>
        /// <param name="profileName">
        /// Name of instruction profile to check for activation state.
        /// </param>
        /// <returns>
        /// TRUE if the instruction profile with the given named is active otherwise FALSE.
        /// </returns>
        bool IsInstructionProfileActive(string profileName);
    }
}
