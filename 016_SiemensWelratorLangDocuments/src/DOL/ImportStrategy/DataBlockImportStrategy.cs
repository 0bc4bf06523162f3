namespace Siemens.Welrator.Lang.Documents.DOL.ImportStrategy
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.BlockInterface.DOLInternal.DbeImport;
    using Siemens.Welrator.Lang.DBE;

    /// <summary>
    /// Imports a data block document: the block is created in the program blocks folder and its interface and start
    /// values are imported as for every block.
    /// </summary>
    internal class DataBlockImportStrategy : IECPLObjectImportStrategy
    {
        public DataBlockImportStrategy(
            ICoreObject targetFolder,
            IBlockInformation blockInformation,
            MultiLingualTexts multiLingualTexts,
            DocumentFeedbackLogger documentFeedbackLogger,
            string filePath)
            : base(targetFolder, blockInformation, multiLingualTexts, documentFeedbackLogger, filePath)
        {
        }
    }
}
