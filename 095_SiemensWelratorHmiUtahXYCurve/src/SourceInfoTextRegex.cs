using System.Text.RegularExpressions;

namespace Siemens.Welrator.Hmi.Utah.XYCurve
{
    /// <summary>
    /// Separate regex maker class for source info text.
    /// which is use a lot of [] in the SourceInfoText so that
    /// it was a kind of regular expression.
    /// </summary>
    public partial class SourceInfoTextRegex
    {
        #region "Regex generators"

        /// <summary>
        /// Matches "[a]|[b]"; the lazy groups stop at the first closing bracket, so names must not
        /// contain "]".
        /// </summary>
        [GeneratedRegex(@"\[(.*?)\]\|\[(.*?)\]")]
        public static partial Regex TagsModeRegex();

        /// <summary>
        /// Matches "[archive].[entry]|[c]", three lazy groups in that order.
        /// </summary>
        [GeneratedRegex(@"\[(.*?)\]\.\[(.*?)\]\|\[(.*?)\]")]
        public static partial Regex ArchiveModeRegex();

        #endregion
    }
}
