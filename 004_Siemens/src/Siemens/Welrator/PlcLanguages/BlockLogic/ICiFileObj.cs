using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Common.Interfaces;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.Compiler;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.PLPreAnalyzer.Indirection.DOLInternal;
using Siemens.Welrator.Lang.BlockInterface.Base;
using Siemens.Welrator.PlcLanguages.BlockHandling.DOLInternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLInternal;
using Siemens.Welrator.Lang.Common.Workflow;

using Siemens.Welrator.Lang.Types.Internal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Parser state for one file; the current block fields describe the block now being parsed and
    /// are reset by the Start and End methods.
    /// </summary>
    internal interface ICiFileObj
    {
        IBlockService BlockService { get; set; }
        ICoreObject FolderBlocks { get; set; }
        ICoreObject FolderTypes { get; set; }
        string CurrentBlockName { get; set; }
        /// <summary>
        /// CurrentBlockName when symbolic name is not set.
        /// </summary>
        /// <returns> If address attribute is set return CurrentBlockName otherwise the current blocktype with the attribute number</returns>
        string CurrentBlockNameSymbolicOrAbsolut { get; }
       
        /// <summary>
        /// Together with CurrentBlockNumber this forms the absolute name used when no symbolic name
        /// is set.
        /// </summary>
        BlockClass CurrentBlockType { get; set; }
        ushort CurrentBlockNumber { get; set; }
        IUserDataType CurrentType { get; set; }
        ICodeBlock CurrentCodeBlock { get; set; }
        IDataBlock CurrentDataBlock { get; set; }
        IIdentManager CurrentIdentManager { get; }
        ICompileUnit CurrentCompileUnit { get; set; }
        PLInterface.IUIdProvider CurrentUIdProvider { get; }
        ParserError ErrorObject { get; }
        IParserUtilities Utilities { get; }
        /// <summary>
        /// Type expected for the current operand or data block during parsing.
        /// </summary>
        TypeClass DBDataType { get; set; }
        TypeClass ExpectedType { get; set; }
        ParserDeclaration ReturnDeclaration { get; set; }
        /// <summary>
        /// One declaration per interface section; they are filled while the matching VAR section is
        /// parsed.
        /// </summary>
        ParserDeclaration InputSectionDeclaration { get; set; }
        ParserDeclaration OutputSectionDeclaration { get; set; }
        ParserDeclaration InoutSectionDeclaration { get; set; }
        ParserDeclaration StaticSectionDeclaration { get; set; }
        ParserDeclaration DynamicSectionDeclaration { get; set; }
        ParserDeclaration ConstantSectionDeclaration { get; set; }
        /// <summary>
        /// Last initial value read; ProcessDbAccess receives an init object of the same type.
        /// </summary>
        PLInterface.IInitInfo LastInit { get; set; }
        bool System { get; set; }
        bool NetworkSeen { get; set; }
        int LastVarsColumn { get; }
        int LastTokenColumn { get; }
        bool CurrBlockDetermined { get; set; }
        /// <summary>
        /// Stack of line numbers of the open struct declarations; nested structs push a new line
        /// number.
        /// </summary>
        Stack<int> LastStructLineNumber { get; }

        /// <summary>
        /// Records where an identifier lies in the source, by line and length.
        /// </summary>
        void SetIdentInfo(int lineno, int len);
        void SetVarStart();
        void AddBlankColumns(int len);
        /// <summary>
        /// Adds an STL comment or title to the comment list of the used file object.
        /// </summary>
        /// <param name="comment">Comment or title string.</param>
        /// <returns>Length of added comment (without terminating character/string). The length may differ from the length of the given string due to resyntaxing.</returns>
        int ImportComment(string comment);

        /// <summary>
        /// Snapshot taken with the current time.
        /// </summary>
        NowReminder NowState { get; }
        #region Batch front end (KB) related methods
            /// compiler front end for bulk operation
            void InitBatch(IBlockService blockService,
                ICoreObject targetFolderBlocks, ICoreObject targetFolderTypes
                , Siemens.Automation.Basics.IWorkingContext workingContext
                , Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.ICoreExtensionServiceFacade coreExtensionFacade);
            // compiler front end for incremental operation
            void InitIncremental(PLInterface.IUIdProvider uidProvider, Automation.Basics.IWorkingContext workingContext);
            /// <summary>
            /// Only prepares parsing of an initial value, not of a whole block.
            /// </summary>
            void InitInitValue(Automation.Basics.IWorkingContext workingContext);
            void SetOperandSetForOperands(PLInterface.AwlOperator operation);
            /// all 'append_' methods
            int append_own_vars(object vars);
            int overwrite_own_vars(object vars);
            bool is_own_vars(object vars);
            int delete_own_vars();
        #endregion
        #region DOG_NEU: new methods
            /// <summary>
            /// Begins a new statement list and makes it the current one.
            /// </summary>
            List<IBaseStatement> AppendNewListOfStatements();
            List<IBaseStatement> GetCurrentListOfStatements();
            /// <summary>
            /// Moves the uids of all index statements from the store to the identmanager of the currently compiled unit/block 
            /// + all other shared data declared during block analysis (compile, postprocessing)
            /// the old data will be cleared
            /// </summary>
            void ReleaseAllListsOfStatements();
            /// <summary>
            /// Return whether parsing of a code or data block body may go on.
            /// </summary>
            bool BeginInCodeBlock();
            bool BeginInDataBlock();
            bool Network();
            /// new stuff for namespace support at type level
            void StartOfNamespace(string name);
            void EndOfNamespace();
        /// TYPE name KNOW_HOW_PROTECT VERSION := '0.1'; VAR
        void StartOfType();
        void StartOfCodeBlock();
        /// DATA_BLOCK name { KNOW_HOW_PROTECT | BLOCK_PROTECT } VERSION := '0.1'; VAR
        void StartOfDataBlock();
            void EndOfType();
            void EndOfBlock();
            void EndOfCodeBlock();
            void EndOfDataBlock();
            void Protect();
            /// <summary>
            /// isNewLine tells a bare line break apart from a title or line comment.
            /// </summary>
            void IndicateNewLineOrTitleOrLineComment(int lineNo, string comment, bool isNewLine);
            /// <summary>
            /// Reports through out values how many lines the comment spans and whether it is a line
            /// comment.
            /// </summary>
            void IndicateComment(int lineNo, string comment, int blankDelta, out int numLines, out bool isLineComment);
            /// <summary>
            /// Block header comments are asked for with isBlockHeaderComment set to true.
            /// </summary>
            string GetLastComment(out bool isBlockComment, out int blankDelta, out int position, out int lineNo, bool isBlockHeaderComment = false);
            void IndicateVarsBegin();
            List<ICommentItem> GetLastCommentList();
            int GetCommentLength();
            void FillStringTokens(int nonTerminal);
            void ProcessDbAccess( ParserIdentInfo access, PLInterface.IInitInfo init);
        #endregion
            Automation.DomainModel.Mnemonic Mnemonic { get; }
            /// <summary>
            /// Sets the published state of the current block.
            /// </summary>
            void UpdateBlockPublishState(bool isPublished);
    }
}
