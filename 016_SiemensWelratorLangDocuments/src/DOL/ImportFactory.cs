using System;
using Siemens.Welrator.Lang.Documents.DAC;
using Siemens.Welrator.Lang.Documents.DACPrivate;
using Siemens.Welrator.Lang.Documents.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Documents.DOL
{
    internal class ImportFactory: IImportFactory
    {
        private static readonly Lazy<ICoreObjectExtensionWrapper> s_CoreObjectExtensionWrapper = new Lazy<ICoreObjectExtensionWrapper>(() => new CoreObjectExtensionWrapper());
        /// <summary>
        /// The entity creator is built on the same shared wrapper instance. Lazy with default
        /// options builds each value once, even across threads.
        /// </summary>
        private static readonly Lazy<ITiaEntityCreator> s_TiaEntityCreator = new Lazy<ITiaEntityCreator>(() => new TiaEntityCreator(s_CoreObjectExtensionWrapper.Value));

        public IBlockPragmaProcessor CreateBlockPragmaProcessor(DocumentFeedbackLogger feedbackLogger)
        {
            return new BlockPragmaProcessor(feedbackLogger);
        }

        public IMemberPragmaValidator CreateMemberPragmaValidator(DocumentFeedbackLogger feedbackLogger)
        {
            return new MemberPragmaValidator(feedbackLogger);
        }

        public ICoreObjectExtensionWrapper CoreObjectExtensionWrapper => s_CoreObjectExtensionWrapper.Value;

        public ITiaEntityCreator CreateTiaEntityCreator()
        {
            return s_TiaEntityCreator.Value;
        }

        /// <summary>
        /// language must not be null, because Equals is called on it. Matching ignores case, so
        /// "lad" and "Fbd" pick the same importer as LAD and FBD. Only that importer gets the
        /// resource file path.
        /// </summary>
        public INetworkImporter CreateNetworkImporter(string language, IIECPLObject iecplObject, DocumentFeedbackLogger feedbackLogger, string resourceFilepath)
        {
            if (IsLadOrFbd(language))
            {
                return new FldNetworkImporter(iecplObject, feedbackLogger, resourceFilepath);
            }

            if (language.Equals("BRIVOBEX", StringComparison.OrdinalIgnoreCase))
            {
                return new BrivobexNetworkImporter(iecplObject, feedbackLogger);
            }

            // Any language other than LAD, FBD or BRIVOBEX gives null, which callers have to handle.
            return null;
        }

        public INetworkPragmaValidator CreateNetworkPragmaValidator()
        {
            return new NetworkPragmaValidator();
        }

        public INetworkTitleAndCommentHandler CreateNetworkTitleAndCommentHandler(ICompileUnit compileUnit,
            DocumentFeedbackLogger feedbackLogger, string resourceFilepath)
        {
            return new NetworkTitleAndCommentHandler(compileUnit, feedbackLogger, resourceFilepath);
        }

        private bool IsLadOrFbd(string language)
        {
            return language.Equals("LAD", StringComparison.OrdinalIgnoreCase)
                   || language.Equals("FBD", StringComparison.OrdinalIgnoreCase);
        }
    }
}
