/*
 * Turns the compiled statements of one STL compile unit into an exportable statement list, and
 * creates the statement generator and helper objects for the STL path.
 * GetStatementDataListForExport compiles the unit and then copies each compiled statement into a
 * new StatementDataEOM: operator, access, label, token and layout data, comments, both operands
 * and, for calls, call info with actual parameters and ident data. Every operand, label, parameter
 * and call target passes through the given ident-data factory. Any reference the factory rejects
 * throws InvalidDataException, which ends the whole export.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL;
using Siemens.Welrator.PlcLanguages.BlockLogic.Base;
using Siemens.Welrator.PlcLanguages.BlockLogic.Base.EOM.Utilities;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.Logger;
using Siemens.Welrator.PlcLanguages.EnvironmentKind;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Dlc;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.CrossReference.Interfaces;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation
{
    internal sealed class STLEOMCompilerFactory : DlcBase, ISTLEOMCompilerFactory
    {
        /// <summary>
        /// The factory has no fields, so a clone is just a new instance, and the working context is
        /// not used.
        /// </summary>
        protected override IDlc Clone(IWorkingContext workingContext)
        {
            return new STLEOMCompilerFactory();
        }

        public IStatementDataListEOM CreateStatementDataList()
        {
            return new StatementDataListEOM();
        }

        public IUIdProviderResultEOM CreateUIdProvider(IEnumerable<int> uids)
        {
            return new UIdProviderResultEOM(uids);
        }

        /// <summary>
        /// Each generator gets new validators, and the post validator is bound to the compile unit.
        /// The ident factory passed in can be null (see GetFactoryForIdents).
        /// </summary>
        public ISTLStatementGeneratorEOM CreateStatementGenerator(ICompileUnitInternal compileUnit)
        {
            var preGenerationValidator = new PreGenerationValidator();
            var postGenerationValidator = new PostGenerationValidator(compileUnit);

            return new STLStatementGeneratorEOM(compileUnit, preGenerationValidator, postGenerationValidator, GetFactoryForIdents(compileUnit));
        }

        private static IWorkingContext GetWorkingContext(ICompileUnit compileUnit)
        {
            // Gives null when the unit or its parent is null.
            return compileUnit?.Parent?.DlcLocater().WorkingContext;
        }

        private static IIdentManager GetIdentManager(ICompileUnit compileUnit)
        {
            // Direct cast: it throws InvalidCastException if the ident manager is of another type,
            // while null passes through as null.
            return (IIdentManager)compileUnit?.Parent?.IdentManager;
        }

        /// <summary>
        /// Gives null when the working context, DLC manager, loaded DLC or provider interface is
        /// missing. The provider's arguments, including the cast of the parent to ICodeBlock, are
        /// evaluated only when the provider exists. The last argument is true only when this unit
        /// is the first compile unit of its code block.
        /// </summary>
        private static IFactoryForIdentsEOM GetFactoryForIdents(ICompileUnit compileUnit)
        {
            var isConsiderAbsoluteAddressesOption = OpnsStaticHelper2.SWImportOptions;

            var idm = GetIdentManager(compileUnit);
            var dlc = GetWorkingContext(compileUnit)?.DlcManager?.LoadByDlcId<IDlc>(DlcIds.Iecpl.BlockLogic.FLDiagram.FLDServiceProviderDlc, false);
            var factoryForIdentDataEOMProvider = dlc as IFactoryForIdentDataEOMProvider;
            var factoryOfIdentsEOM = factoryForIdentDataEOMProvider?.GetFactoryForIdents(idm,
                    isConsiderAbsoluteAddressesOption, ((ICodeBlock)compileUnit.Parent).CompileUnits[0] == compileUnit);

            return factoryOfIdentsEOM;
        }

        private static bool IsUserTypeInUserLibOrGlobalLib(IBlock block)
        {
            // Flags are tested bitwise, so the block counts when either library flag is set,
            // whatever other flags it has.
            var coreObjectEnv = SPLCoreObjectEnvironment.GetCoreObjectEnvironmentType(block);

            return (coreObjectEnv & SPLCoreObjectEnvironmentType.TypeUserLib) == SPLCoreObjectEnvironmentType.TypeUserLib ||
                   (coreObjectEnv & SPLCoreObjectEnvironmentType.TypeGlobalLib) == SPLCoreObjectEnvironmentType.TypeGlobalLib;
        }

        /// <summary>
        /// Returns null when compilation fails, except for blocks typed in a user or global
        /// library, which still get a list built from whatever statements the compiler produced.
        /// </summary>
        public IStatementDataListEOM GetStatementDataListForExport(ICompileUnitInternal compileUnit, IFactoryForIdentDataEOM identDataFacotry)
        {
            var statementArrayProvider = compileUnit.CreateAwlCompiler(false);
            IFeedbackContext localFeedbackContext = null;
            // If the parent block has no feedback context, a temporary one is created and attached
            // for the duration of the compile.
            if (compileUnit.Parent.FeedbackContext == null)
            {
                localFeedbackContext = compileUnit.Parent.PLC.Services.Feedback.CreateFeedbackContext("Openness");
                compileUnit.Parent.FeedbackContext = localFeedbackContext;
            }

            bool ok;
            try
            {
                ok = statementArrayProvider.SetXml(false, false, true, true, true);
            }
            finally
            {
                // The temporary context is removed only if this method set it, so a context set by the
                // caller stays in place.
                if (localFeedbackContext == compileUnit.Parent.FeedbackContext)
                {
                    compileUnit.Parent.FeedbackContext = null;
                }
            }

            // SW import would use this method equally and in this case (user lib or global lib is imported) call 
            // is not ok since instance data base is missing which is only created at SW import. 
            if (!ok && !IsUserTypeInUserLibOrGlobalLib(compileUnit.Parent))
            {
                return null;
            }

            // One StatementDataEOM is appended per compiled statement, in compiler order. The cast
            // below throws if an element is not an IEOMSTLStatement.
            var statementDataList = new StatementDataListEOM();

            foreach (var statement in statementArrayProvider.StatementArray)
            {
                var eomStatement = (IEOMSTLStatement)statement;

                IStatementDataEOM statementData = statementDataList.AppendNewStatement();

                CopyAwlStatementToStatementData(eomStatement, statementData, identDataFacotry);
            }

            // Logging runs only when LoggerConfig enables it, and the log name carries the unit's
            // RefID so each unit gets its own entry.
            if (LoggerConfig.LogDataIsActive)
            {
                new STLLoggerEOM(string.Format("Export_STL_Netowrk{0}", compileUnit.RefID), LogSzenario.Export).Log(compileUnit.Title, statementDataList);
            }

            return statementDataList;
        }

        /// <summary>
        /// The order matters: operands are set before call info, because SetCallInfoIdentData reads
        /// statementData.SecondOperand to reuse its data for the instance DB. CreateCallInfo must
        /// run before both call-info helpers.
        /// </summary>
        private static void CopyAwlStatementToStatementData(IEOMSTLStatement statement, IStatementDataEOM statementData, IFactoryForIdentDataEOM identDataFacotry)
        {
            statementData.Access = statement.Access.ToAwlAccessEOM();
            STLOperatorEOM stlOperatorEOM;
            // An operator/condition pair with no EOM value stops the export with a
            // BlockLogicException that names both values.
            if (!statement.Operation.TryToSTLOperatorEOM(statement.StatementCondition, out stlOperatorEOM))
            {
                throw new BlockLogicException("Can't map '" + statement.Operation +
                                              "' and '" + statement.StatementCondition + "' " + "to 'STLOperatorEOM'.");
            }
            statementData.STLOperator = stlOperatorEOM;

            SetLabel(statementData, statement, identDataFacotry);

            statementData.OperationToken = statement.OperationToken;
            statementData.Range = statement.Range;
            statementData.UId = statement.UId;
            statementData.Width = statement.Width;
            statementData.NumberOfBlanks = statement.NumBLs;
            statementData.CurrentTokenNumber = statement.CurrentTokenNumber;
            // Select is deferred: comments are converted each time CommentArray is enumerated, so
            // a comment that is not a CommentItem throws at that point, not here.
            statementData.CommentArray = statement.Comments.Select(comment => CommentItemEOM.FromCommentItem((CommentItem)comment));
            statementData.AbsFirstOperandString = statement.AbsOperandString;
            statementData.IsCompletionStateRange = statement.IsComplete(Statement.CompletionState.Range);

            SetLeftOfFirstOperandStrings(statement, statementData);

            SetStatementOperands(statement.Operands, statementData, identDataFacotry);

            //Add call information if available
            if (statement.CallInfo != null)
            {
                // CreateCallInfo throws if call info already exists. Here it runs once on a fresh
                // statement.
                var callInfo = statementData.CreateCallInfo();

                SetCallInfoActualParameters(statement, callInfo, identDataFacotry);

                SetCallInfoIdentData(statement, identDataFacotry, statementData);

                callInfo.UId = statement.CallInfo.UId;
                callInfo.TemplateCompiler = statement.CallInfo.TemplateCompiler;
                // The three template maps are copied into new tuple lists. For template types only
                // the type's Name is kept.
                callInfo.TemplateOperation = statement.CallInfo.TemplateOperation.Select(operation => new Tuple<string, string>(operation.Key, operation.Value)).ToList();
                callInfo.TemplateType = statement.CallInfo.TemplateType.Select(templateType => new Tuple<string, string>(templateType.Key, templateType.Value.Name)).ToList();
                callInfo.TemplateCardinality = statement.CallInfo.TemplateCardinality.Select(card => new Tuple<string, int>(card.Key, card.Value)).ToList();
            }
        }

        /// <summary>
        /// A label with no operand is still recorded with its UId and null ident data. A label
        /// operand the factory rejects throws.
        /// </summary>
        private static void SetLabel(IStatementDataEOM statementData, IEOMSTLStatement statement, IFactoryForIdentDataEOM identDataFacotry)
        {
            if (statement?.Label is not null)
            {
                IIdentDataEOM labelDataEOM = null;
                if (statement.Label.Operand is not null
                    && !identDataFacotry.TryCreateIdentData(statement.Label.Operand, out labelDataEOM))
                {
                    throw new InvalidDataException();
                }
                statementData.SetLabel(statement.Label.UId, labelDataEOM);
            }
        }

        private static void SetCallInfoIdentData(IEOMSTLStatement statement, IFactoryForIdentDataEOM identDataFacotry, IStatementDataEOM statementData)
        {
            // The generic interface is preferred as the called interface when present; otherwise
            // the block interface info is used.
            if (!identDataFacotry.TryCreateIdentData((IIdent)statement.CallInfo.GenericInterface ?? statement.CallInfo.BlockInterfaceInfo, out var identDataEOM))
            {
                throw new InvalidDataException();
            }
            statementData.CallInfo.IdentData = identDataEOM;

            // When the second operand equals the IDB, its already converted data is reused instead
            // of converting the IDB again. This relies on SetStatementOperands having run first.
            if (statement.Operands[1]?.Operand == statement.CallInfo.IDB)
            {
                statementData.CallInfo.InstanceDBData = statementData.SecondOperand.OperandData;
            }
            else
            {
                if (!identDataFacotry.TryCreateIdentData(statement.CallInfo.IDB, out var instDBIdentData))
                {
                    throw new InvalidDataException();
                }
                statementData.CallInfo.InstanceDBData = instDBIdentData;
            }

            if (!identDataFacotry.TryCreateIdentData(statement.CallInfo.Callee, out var calleeIdentDataEOM))
            {
                throw new InvalidDataException();
            }
            statementData.CallInfo.CalleeData = calleeIdentDataEOM;
        }

        private static void SetLeftOfFirstOperandStrings(IEOMSTLStatement statement, IStatementDataEOM statementData)
        {
            // The text left of the first operand is stored only up to its first '['. For example,
            // "ab[3]" gives index 2 and stores "ab". Without a '[' the property keeps its earlier
            // value, which is null on a new statement.
            int indexOfLBracket = statement.GetLeftOfOperand(Mnemonic.GetErstesOperandRechtsString).IndexOf("[");
            if (indexOfLBracket >= 0)
            {
                statementData.LeftOperandTokenString = statement.GetLeftOfOperand(Mnemonic.GetErstesOperandRechtsString).Substring(0, indexOfLBracket);
            }
        }

        private static void SetStatementOperands(IList<IReference> operands, IStatementDataEOM statementData, IFactoryForIdentDataEOM identDataFacotry)
        {
            // Indexes 0 and 1 are read directly, so the list needs at least two entries. A null
            // entry leaves the matching operand unset.
            if (operands[0] is not null)
            {
                if (!identDataFacotry.TryCreateIdentData(operands[0].Operand, out var identData))
                {
                    throw new InvalidDataException();
                }
                statementData.SetFirstOperand(operands[0].UId, identData);
            }

            if (operands[1] is not null)
            {
                if (!identDataFacotry.TryCreateIdentData(operands[1].Operand, out var identData))
                {
                    throw new InvalidDataException();
                }
                statementData.SetSecondOperand(operands[1].UId, identData);
            }
        }

        /// <summary>
        /// Actual parameters are numbered from 1 and matched to the declared parameters by
        /// position. For generic interfaces, the declarations come from expanding the templates
        /// with the statement's type and cardinality keys and values.
        /// </summary>
        private static void SetCallInfoActualParameters(IEOMSTLStatement statement, ISTLCallInfoDataEOM callInfo, IFactoryForIdentDataEOM identDataFacotry)
        {
            var parameterNumber = 1;

            if (statement.CallInfo.GenericInterface != null)
            {
                var libParaInfos = statement.CallInfo.GenericInterface.GetLibraryParameterInfosAfterExpand(
                    statement.CallInfo.TemplateType.Keys.ToArray(), statement.CallInfo.TemplateType.Values.ToArray(),
                    statement.CallInfo.TemplateCardinality.Keys.ToArray(), statement.CallInfo.TemplateCardinality.Values.ToArray());

                // Returning here leaves the call info with an empty parameter list.
                if (libParaInfos == null) // Happens sometimes if the callee has invalid data.
                {
                    return;
                }

                foreach (var libParaInfo in libParaInfos)
                {
                    // "statement.CallInfo.GetActPara(parameterNumber)" is null for a parameter the user did not supply
                    // (IEC defaultable parameters). In that case no operand data is passed on.
                    var referenceForParam = statement.CallInfo.GetActPara(parameterNumber);
                    IIdentDataEOM operandDataEOM = null;

                    if (referenceForParam?.Operand is not null && !identDataFacotry.TryCreateIdentData(referenceForParam.Operand, out operandDataEOM))
                    {
                        throw new InvalidDataException();
                    }

                    // Parameters the user omitted are still added, with UId 0 and null operand
                    // data. This gives one entry per declared parameter.
                    callInfo.SetActPara(libParaInfo.Name, libParaInfo.Section, libParaInfo.Type.Name,
                        libParaInfo.TemplateReferenceType, referenceForParam?.UId ?? 0, GetParamComments(statement, parameterNumber), operandDataEOM);

                    parameterNumber++;
                }
            }
            else
            {
                foreach (var blockParaInfo in statement.CallInfo.BlockInterfaceInfo.BlockParameterInfos)
                {
                    // "statement.CallInfo.GetActPara(parameterNumber)" is null for a parameter the user did not supply
                    // (IEC defaultable parameters). In that case no operand data is passed on.
                    var referenceForParam = statement.CallInfo.GetActPara(parameterNumber);
                    IIdentDataEOM operandDataEOM = null;

                    if (referenceForParam?.Operand is not null && !identDataFacotry.TryCreateIdentData(referenceForParam.Operand, out operandDataEOM))
                    {
                        throw new InvalidDataException();
                    }

                    // The short overload is used here, so section stays Undefined and type and
                    // template reference are null.
                    callInfo.SetActPara(blockParaInfo.Name, referenceForParam?.UId ?? 0, GetParamComments(statement, parameterNumber), operandDataEOM);

                    parameterNumber++;
                }
            }
        }

        /// <summary>
        /// Returns null, not an empty sequence, when the parameter has no comment array. Conversion
        /// of the comments is deferred until they are enumerated.
        /// </summary>
        private static IEnumerable<ICommentItemEOM> GetParamComments(IEOMSTLStatement statement, int paraNum)
        {
            var commentArray = statement.CallInfo.GetActParaComment(paraNum);

            if (commentArray == null)
            {
                return null;
            }

            return commentArray.Select(comment => CommentItemEOM.FromCommentItem((CommentItem)comment));
        }
    }
}
