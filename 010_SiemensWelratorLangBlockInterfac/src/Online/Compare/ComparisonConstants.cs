/*
 * Names the settings used by block comparison, such as which properties to check and whether to
 * stop at the first difference, and also names the feedback service.
 */
namespace Siemens.Welrator.Lang.BlockInterface.Online.Compare
{
    /// <summary>
    /// The class has no modifier, so it is internal and its public members can only be reached
    /// inside the assembly.
    /// </summary>
    static class ComparisonConstants
    {
        public const string CheckParameterNames = "CheckParameterNames";
        public const string CheckRelativeOffsets = "CheckRelativeOffsets";
        public const string CheckDataTypes = "CheckDataTypes";
        public const string CheckLocalId = "CheckLocalId";
        public const string CheckInitialValues = "CheckInitialValues";
        public const string CheckRetainAttributes = "CheckRetainAttributes";
        /// <summary>
        /// The C# name is plural but the string is CheckParameterComment, so any lookup must use
        /// the singular text.
        /// </summary>
        public const string CheckParameterComments = "CheckParameterComment";
        public const string CheckExtensionMemoryProperties = "CheckExtensionMemoryProperties";
        public const string CheckArrayDataBlockProperties = "CheckArrayDataBlockProperties";
        public const string CheckUDTStructEqual = "CheckUDTStructEqual";
        public const string CheckUDAs = "CheckUDAs";
        public const string CheckHMI = "CheckHMI";
        public const string CheckSetPoint = "CheckSetPoint";
        public const string ClassicPLC = "ClassicPLC";
        public const string StopOnFirstDifference = "StopOnFirstDifference";
        public const string OfflineOnlineCompare = "OfflineOnlineCompare";
        internal const string FeedbackServiceId = "BlockCompareFeedback";
    }
}
