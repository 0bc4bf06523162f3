/*
 * Immutable bundle implementing TextLadExportManager.IServices, filled once by the constructor.
 * Every reference argument except compileUnit throws ArgumentNullException when null, while netId,
 * the name-provider kind and the language are value types stored without checks.
 */
using System;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.ErrorLogger;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export
{
    internal class TextLadExportManagerServices : TextLadExportManager.IServices
    {
        public IIdentManager IdentManager { get; }

        public Action<string> StringExchange { get; }

        public IErrorFeedback FLDErrorFeedback { get; }

        public ITextLadErrorLogger TextLadErrorLogger { get; }

        public int NetId { get; }

        public TextLadExportManager.TextLadOperandNameProviderKind TextLadOperandNameProviderEnumKind { get; }

        public IOperandTypeStringConverter OperandTypeStringConverter { get; }

        public ProgrammingLanguage Language { get; }

        public VELVOTROInfo PLCInfo { get; }

        public string TextLadLinePrefix { get; }

        /// <summary>
        /// The only settable property and the only reference without a null check, so it may be
        /// null or replaced after construction; whatever it holds when TextLadExportManager.Create
        /// runs is what the builder factory receives.
        /// </summary>
        public ICompileUnit CompileUnit { get; set; }

        /// <summary>
        /// TextLadExportStackCreator passes these arguments positionally, so any reordering of
        /// parameters here has to be mirrored there.
        /// </summary>
        public TextLadExportManagerServices(IIdentManager identManager, Action<string> stringExchange, IErrorFeedback fldErrorFeedback, ITextLadErrorLogger textLadErrorLogger, int netId,
            TextLadExportManager.TextLadOperandNameProviderKind textLadOperandNameProviderKind, IOperandTypeStringConverter operandTypeStringConverter, ProgrammingLanguage language, VELVOTROInfo plcInfo,
            string textLadLinePrefix, ICompileUnit compileUnit)
        {
            IdentManager = identManager ?? throw new ArgumentNullException(nameof(identManager));
            StringExchange = stringExchange ?? throw new ArgumentNullException(nameof(stringExchange));
            FLDErrorFeedback = fldErrorFeedback ?? throw new ArgumentNullException(nameof(fldErrorFeedback));
            TextLadErrorLogger = textLadErrorLogger ?? throw new ArgumentNullException(nameof(textLadErrorLogger));
            // Copied as given; zero or negative values are not rejected.
            NetId = netId;
            TextLadOperandNameProviderEnumKind = textLadOperandNameProviderKind;
            OperandTypeStringConverter = operandTypeStringConverter ?? throw new ArgumentNullException(nameof(operandTypeStringConverter));
            Language = language;
            PLCInfo = plcInfo ?? throw new ArgumentNullException(nameof(plcInfo));
            TextLadLinePrefix = textLadLinePrefix ?? throw new ArgumentNullException(nameof(textLadLinePrefix));
            CompileUnit = compileUnit;
        }
    }
}
