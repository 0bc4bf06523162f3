/*
 * Implements ITextLadExportStackCreator by packing its eleven arguments into a
 * TextLadExportManagerServices and returning the exchange chain that TextLadExportManager.Create
 * builds from it.
 */
using System;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.ErrorLogger;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Support
{
    internal class TextLadExportStackCreator : ITextLadExportStackCreator
    {
        public IExchangeFLDContentCurrent Create(
            IIdentManager identManager,
            Action<string> stringExchange,
            IErrorFeedback fldErrorFeedback,
            ITextLadErrorLogger textLadErrorLogger,
            int netId,
            TextLadExportManager.TextLadOperandNameProviderKind textLadOperandNameProviderKind,
            IOperandTypeStringConverter operandTypeStringConverter,
            ProgrammingLanguage language,
            VELVOTROInfo plcInfo,
            string textLadLinePrefix,
            ICompileUnit compileUnit)
        {
            // The null checks run in this constructor, so a null dependency fails here with
            // ArgumentNullException before any exchange is built; only compileUnit may be null.
            TextLadExportManagerServices services = new TextLadExportManagerServices(identManager, stringExchange, fldErrorFeedback, textLadErrorLogger, netId, textLadOperandNameProviderKind,
                                                                                     operandTypeStringConverter, language, plcInfo, textLadLinePrefix, compileUnit);
            // Each call builds a new chain from fresh services; nothing is cached between calls.
            return TextLadExportManager.Create(services);
        }
    }
}
