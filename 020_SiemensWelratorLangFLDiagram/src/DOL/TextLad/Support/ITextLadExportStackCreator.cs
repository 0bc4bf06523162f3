/*
 * Assembles the TextLad export for one network. Create takes the ident manager, a string callback,
 * FLD and TextLad error sinks, the network id, the operand naming kind, an operand type string
 * converter, the programming language, plcInfo, a line prefix and the compile unit.
 * TextLadOperandNameProviderKind is reached through the static using of TextLadExportManager.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.ErrorLogger;
using static Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadExportManager;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Support
{
    internal interface ITextLadExportStackCreator
    {
        /// <summary>
        /// Creates the export stack to get a <see cref="IExchangeFLDContentCurrent"/> to create the text lad text.
        /// </summary>
        IExchangeFLDContentCurrent Create(IIdentManager identManager, Action<string> stringExchange, IErrorFeedback fldErrorFeedback, ITextLadErrorLogger textLadErrorLogger, int netId, TextLadOperandNameProviderKind textLadOperandNameProviderKind, IOperandTypeStringConverter operandTypeStringConverter, ProgrammingLanguage language, VELVOTROInfo plcInfo, string textLadLinePrefix, ICompileUnit compileUnit);
    }
}
