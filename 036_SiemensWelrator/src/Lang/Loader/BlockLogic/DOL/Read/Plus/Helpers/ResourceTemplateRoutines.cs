namespace Siemens.Welrator.Lang.Loader.BlockLogic.DOL.Read.Plus.Helpers
{
    /// <summary>
    /// Names of the text resources the load messages of the block logic take their texts from.
    /// </summary>
    internal static class ResourceTemplateRoutines
    {
        /// <summary>The resource set of the block logic's feedback texts (the one the download messages name).</summary>
        internal const string FEEDBACK_BLOCKLOGIC_TEXT_RESOURCE_SETS = "FeedbackBlocklogic";
    }
}
