namespace Siemens.Welrator.Safety.Interface.FailsafeLibrary
{
    /// <summary>
    /// Indicates the state of the safety version of a library block.
    /// </summary>
    public enum BlockSafetyVersionStatus
    {
        /// <summary>
        /// Indicates that the safety version of the library block was correct or not applicable for the corresponding library block.
        /// </summary>
        CorrectVersion = 0,

        /// <summary>
        /// Indicates that the safety version of the library block was wrong for the corresponding library block.
        /// </summary>
        WrongVersion,

        /// <summary>
        /// Indicates that the safety version of the library block was undefined.
        /// </summary>
        Undefined
    }
}
