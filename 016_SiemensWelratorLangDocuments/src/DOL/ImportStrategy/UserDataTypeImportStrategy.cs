namespace Siemens.Welrator.Lang.Documents.DOL.ImportStrategy
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.BlockInterface.DOLInternal.DbeImport;
    using Siemens.Welrator.Lang.DBE;

    /// <summary>
    /// Represents options available to import UDT(s) document.
    /// </summary>
    internal class UserDataTypeImportStrategy : IECPLObjectImportStrategy
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserDataTypeImportStrategy"/> class.
        /// </summary>
        /// <param name="targetFolder">Instance of the targetFolder.</param>
        /// <param name="blockInformation">Instance carrying the block information to import.</param>
        /// <param name="multiLingualTexts">multi lingual text collection.</param>
        /// <param name="documentFeedbackLogger">Instance of the feedback logger.</param>
        /// <param name="filePath">Source file path of document.</param>
        public UserDataTypeImportStrategy(
            ICoreObject targetFolder,
            IBlockInformation blockInformation,
            MultiLingualTexts multiLingualTexts,
            DocumentFeedbackLogger documentFeedbackLogger,
            string filePath)
            : base(targetFolder, blockInformation, multiLingualTexts, documentFeedbackLogger, filePath)
        {
            // The base class also receives the block information; this copy is what the duplicate
            // check reads.
            m_BlockInformation = blockInformation;
        }

        /// <inheritdoc/>
        public override bool ProcessInterfaceSection(Automation.Basics.NameObjectCollection blockAttributes)
        {
            // The result means the interface is usable: true when no section repeats a variable
            // name, false after at least one duplicate was logged.
            return HasDuplicateSectionVariables();
        }

        /// <summary>
        /// Despite the name, returns true when there are no duplicates. Every duplicate name in
        /// every section is logged before returning, so one import reports all of them.
        /// </summary>
        private bool HasDuplicateSectionVariables()
        {
            bool hasValidVariables = true;
            foreach (IInterfaceSectionInformation section in m_BlockInformation.Sections)
            {
                // Names are compared only within one section; the same name in two different
                // sections is not reported. A name used three times in a section is logged once.
                section.Variables.GroupBy(x => x.Name).Where(x => x.Count() > 1).ToList().ForEach(x =>
                {
                    hasValidVariables = false;
                    FeedbackLogger.LogError(FeedbackIds.ImportErrorDuplicateVariableInDecl, new List<string> { x.Key.ToString() });
                });
            }

            return hasValidVariables;
        }

        private readonly IBlockInformation m_BlockInformation;
    }
}
