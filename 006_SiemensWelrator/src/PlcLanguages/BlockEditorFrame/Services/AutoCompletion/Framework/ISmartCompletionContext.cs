namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    /// <summary>
    /// Provides information about the current context and enviroment of the <see cref="ISmartCompletionProvider"/>.
    /// </summary>
    internal interface ISmartCompletionContext
    {
        /// <summary>
        /// Context values a provider may use. None of the providers shown here read them.
        /// </summary>
        string PlcName { get; set; }
        (string ProjectId, string BlockUid, string BlockName, int blockTypeId) BlockMeta { get; set; }
    }
}
