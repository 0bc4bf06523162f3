namespace Siemens.Welrator.Lang.Documents.DOL.ImportStrategy
{
    using System.IO;
    using System.Linq;
    using Siemens.Automation.Basics;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.BlockInterface.DOLInternal.DbeImport;
    using Siemens.Welrator.Lang.DBE;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    /// <summary>
    /// Imports a code block document (FB, FC): after the interface, the networks of its body, each into a compile unit
    /// of its language. Their texts come from the resource file beside the source, as the block's do.
    /// </summary>
    internal class CodeBlockImportStrategy : IECPLObjectImportStrategy
    {
        private readonly string m_ResourceFilePath;

        public CodeBlockImportStrategy(
            ICoreObject targetFolder,
            IBlockInformation blockInformation,
            MultiLingualTexts multiLingualTexts,
            DocumentFeedbackLogger documentFeedbackLogger,
            string filePath)
            : base(targetFolder, blockInformation, multiLingualTexts, documentFeedbackLogger, filePath)
        {
            m_ResourceFilePath = Path.ChangeExtension(filePath, ".s7res");
        }

        /// <inheritdoc/>
        public override bool Import(NameObjectCollection blockAttributes, IIECPLObject importedObject)
        {
            if (!base.Import(blockAttributes, importedObject))
            {
                return false;
            }

            // A block without networks keeps the compile unit it was created with.
            if (BlockInformation.Networks == null || !BlockInformation.Networks.Any())
            {
                return true;
            }

            return new NetworkImportManager(ImportFactory, importedObject, FeedbackLogger, m_ResourceFilePath).Import(BlockInformation.Networks, MultiLingualTexts);
        }
    }
}
