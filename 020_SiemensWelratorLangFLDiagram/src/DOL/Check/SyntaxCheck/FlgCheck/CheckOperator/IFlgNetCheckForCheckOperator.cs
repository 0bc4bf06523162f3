/*
 * Gives operator checks of FLG nets the context they work in and the operand steps they call. The
 * context is the parent block, ident manager, compile unit, error logger, syntax checker and ident
 * info. The steps get or create an ident for a check pin, build OperandInfo from it and check
 * parameter or instance to get a ConversionType. Further steps check switch parts,
 * assignment-attempt types and EN/ENO pins.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.ErrorLogger;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Symbols.Internal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.FlgCheck.CheckOperator
{
    internal interface IFlgNetCheckForCheckOperator
    {
        IBlock Parent { get; }
        IIdentManager IdentManager { get; }
        ICompileUnit CompileUnit { get; }
        INetCheckErrorLogger NetCheckErrorLogger { get; }
        ISyntaxCheckInternal SyntaxChecker { get; }
        IIdentInfo IdentInfo { get; }

        IIdent GetIdentStandard(IFlgCheckOperand checkPin);
        IIdent CreateIdentStandard(IParserInternal parser, IFlgCheckOperand checkPin, CrossRefLocation xrefLocation, TypeClass expectedType, IIdent ident);
        /// <summary>
        /// GetNewOperandInfo and CheckParameterOrInstance take the same IPossiblePinTypesResult, so
        /// one pin-type result for a pin feeds both steps.
        /// </summary>
        OperandInfo GetNewOperandInfo(IFlgCheckOperand checkPin, IIdent ident, CrossRefLocation xrefLocation, IPossiblePinTypesResult result);
        ConversionType CheckParameterOrInstance(IFlgCheckOperand checkPin, OperandInfo operandInfo, CrossRefLocation xrefLocation, IPossiblePinTypesResult result);
        void PrepareCheckPin(IFlgCheckOperand checkPin, IIdent ident);
        bool CheckSwitchPart(IFLDSwitchGate switchGate, int switchUid, int card, TypeClass type, IDictionary<string, string> operationNameToOperation, bool logCriticalErrorsOnly, int maxOperandForJL);
        bool CheckAssignmentAttemptType(int assignmentAttemptUid, string partName, TypeClass operatorType);
        bool CheckEnEnoPins(IInstruction instruction, bool useEN, bool useENO);
        /// <summary>
        /// Returns an IDisposable, so callers can bound the replacement with a using block;
        /// disposing it is how the caller ends that scope.
        /// </summary>
        IDisposable ReplaceErrorLoggerWithDummyErrorLogger();
    }
}
