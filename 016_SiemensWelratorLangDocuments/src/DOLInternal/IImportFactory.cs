/*
 * Service contract, registered under the DlcServiceId shown, that builds the helpers used during
 * an import. Most creators take the DocumentFeedbackLogger the helper reports through, and the
 * network and title helpers also take a resource file path. The core object wrapper is exposed as
 * a property rather than created on each call.
 */
namespace Siemens.Welrator.Lang.Documents.DOLInternal
{
    using Siemens.Automation.Basics;
    using Siemens.Welrator.Lang.Documents.DACPrivate;
    using Siemens.Welrator.Lang.Documents.DOL;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    [DlcServiceId("Siemens.Welrator.Lang.Documents.DOL.ImportFactory")]
    internal interface IImportFactory
    {
        IBlockPragmaProcessor CreateBlockPragmaProcessor(DocumentFeedbackLogger feedbackLogger);

        IMemberPragmaValidator CreateMemberPragmaValidator(DocumentFeedbackLogger feedbackLogger);

        ICoreObjectExtensionWrapper CoreObjectExtensionWrapper { get; }

        ITiaEntityCreator CreateTiaEntityCreator();

        /// <summary>
        /// Builds the importer for one network language, bound to the IECPL object that receives
        /// the networks.
        /// </summary>
        INetworkImporter CreateNetworkImporter(string language, IIECPLObject iecplObject, DocumentFeedbackLogger feedbackLogger, string resourceFilepath);

        INetworkPragmaValidator CreateNetworkPragmaValidator();

        /// <summary>
        /// Builds a handler bound to one compile unit.
        /// </summary>
        INetworkTitleAndCommentHandler CreateNetworkTitleAndCommentHandler(ICompileUnit compileUnit, DocumentFeedbackLogger feedbackLogger, string resourceFilepath);
    }
}
