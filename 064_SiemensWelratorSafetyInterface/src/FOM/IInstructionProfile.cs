namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// API for  FOB instruction profiles in safety program.<br />
    /// <b>NOTE: Do not implement this interface in code outside the failsafe API</b>
    /// </summary>
    public interface IInstructionProfile : IFObject
    {
        /// <summary>
        /// Determines whether the specified command is relevant for this profile.
        /// </summary>
        /// <param name="commandId">The command identifier.</param>
        /// <returns><c>true</c> if the command is relevant; otherwise, <c>false</c>.</returns>
        bool IsRelevant(string commandId);

        /// <summary>
        /// Gets a value indicating whether this instance is default.
        /// </summary>
        /// <value><c>true</c> if this instance is default; otherwise, <c>false</c>.</value>
        bool IsDefault { get; }
    }
}
