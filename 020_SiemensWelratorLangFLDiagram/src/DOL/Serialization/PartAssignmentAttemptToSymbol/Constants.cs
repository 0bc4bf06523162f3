namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.PartAssignmentAttemptToSymbol
{
    using Gate = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType;

    /// <summary>
    /// Container for constants.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// String-Constant for Assignment Attempt.
        /// </summary>
        public const string m_AssignmentAttemptSymbol = "?=";

        /// <summary>
        /// String-Constant for GateType AssignmentAttempt with ?=".
        /// </summary>
        public static string m_AssignmentAttempt = Gate.AssignmentAttempt.ToString();
    }
}
