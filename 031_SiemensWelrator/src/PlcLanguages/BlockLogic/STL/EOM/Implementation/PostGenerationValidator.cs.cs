/*
 * Checks a generated STL statement against the statement data it was built from, logs each failed
 * check through the logger passed to Validate, and returns false if any check failed. Validate
 * stores the logger and the operand-type converter in fields for the length of the call. It then
 * picks the checks from the call info: the first operand for plain operations, the template types
 * and combination when a generic interface is present, and the instance DB whenever call info
 * exists. Checks are joined with non-short-circuit `&`, so every check runs and every error is
 * logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Structure;
using Siemens.Welrator.Lang.BlockInterface.Interfaces.Structure;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.Implementation;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.ErrorHandling;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.ErrorHandling;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.Interface;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation
{
    internal class PostGenerationValidator : IPostGenerationValidator
    {
        #region Private Properties
        /// <summary>
        /// Set on each Validate call and read only by ValidateTemplateTypes, which turns a template
        /// value string into a software type.
        /// </summary>
        private OperandStringToOperandSoftwareTypeEOM m_OperandTypeConverter;
        /// <summary>
        /// Supplies RefID for the instruction-usage lookup in ValidateTemplateCombinations; the
        /// constructor requires it to be non-null.
        /// </summary>
        private ICompileUnit CompileUnit { get; }
        /// <summary>
        /// Holds the logger only while Validate runs; it is reset to null before returning, so the
        /// helpers must not be called outside Validate.
        /// </summary>
        private IErrorLoggerEOM ErrorLogger { get; set; }
        #endregion

        #region Constructor
        public PostGenerationValidator(ICompileUnit compileUnit)
        {
            if (compileUnit == null)
            {
                throw new ArgumentNullException(nameof(compileUnit));
            }
            CompileUnit = compileUnit;
        }
        #endregion
        #region Public Methods
        public bool Validate(IEOMSTLStatement generatedStatement, IStatementDataEOM statementData, IErrorLoggerEOM errorLogger, OperandStringToOperandSoftwareTypeEOM operandTypeConverter)
        {
            if (generatedStatement == null)
            {
                throw new ArgumentNullException(nameof(generatedStatement));
            }

            if (errorLogger == null)
            {
                throw new ArgumentNullException(nameof(errorLogger));
            }

            if (operandTypeConverter == null)
            {
                throw new ArgumentNullException(nameof(operandTypeConverter));
            }

            m_OperandTypeConverter = operandTypeConverter;
            ErrorLogger = errorLogger;

            bool valid = true;

            // A statement with no call info that is a call-like operation goes into neither
            // branch, so its first operand is not checked.
            if(generatedStatement.CallInfo == null && !IsCallOperation(generatedStatement.Operation))
            {
                valid &= ValidateFirstOperand(generatedStatement);
            }
            else if (generatedStatement.CallInfo?.GenericInterface != null)
            {
                valid &= ValidateTemplateParameters(generatedStatement, statementData);
            }

            if (generatedStatement.CallInfo != null)
            {
                valid &= IsInstanceValidForCall(generatedStatement.CallInfo, statementData);
            }            

            ErrorLogger = null;

            return valid;
        }

        // operations for user blocks (not instrunction) with no instance and with instance
        private bool IsCallOperation(AwlOperator operation)
            => operation == AwlOperator.O_CALL || operation == AwlOperator.O_CC || operation == AwlOperator.OPN;

        /// <summary>
        /// Passes when the statement data has no instance DB. Otherwise an instance is needed only
        /// if the generic interface says so, or if the block interface's type is FunctionBlock. If
        /// neither is set, needsInstance stays false and the DB is reported as unexpected. Example:
        /// a call to a non-function block that carries an instance DB gives needsInstance false, so
        /// UnexpectedInstanceDb is logged with the call's UId.
        /// </summary>
        private bool IsInstanceValidForCall(ICallInfo callInfo, IStatementDataEOM statementData)
        {
            // no instanceDB -> valid and don't have to validate
            if (statementData.CallInfo.InstanceDBData == null)
            {
                return true;
            }

            bool needsInstance = false;
            if (callInfo.GenericInterface != null)
            {
                needsInstance = callInfo.GenericInterface.NeedsInstance();
            }
            else if (callInfo.BlockInterfaceInfo != null)
            {
                needsInstance = ((IBlockInterfaceInfoInternal)callInfo.BlockInterfaceInfo).BlockType == BlockClass.FunctionBlock;
            }

            return Validate(needsInstance, ElementTypeEOM.InstanceDb, ErrorKindEOM.UnexpectedInstanceDb, callInfo.UId);
        }


        private bool ValidateFirstOperand(IEOMSTLStatement awlStatement)
        {
            // A missing first operand or a label target is not an addressable operand, so it
            // passes without the indirect-access check.
            if (awlStatement.Operands[0] == null || awlStatement.Operands[0].Operand is ILabel)
            {
                return true;
            }

            // The error info is built lazily, only on failure, and uses an empty name when the
            // operand or its name is absent.
            return Validate(CheckIndirectAccess(awlStatement), ElementTypeEOM.Operand, ErrorKindEOM.UnsupportedOperand,
                () => new ExtendedErrorInfo
                {
                    Name = awlStatement.Operands[0]?.Operand?.Name ?? string.Empty,
                    OperandUId = awlStatement.Operands[0].UId
                });
        }

        private bool CheckIndirectAccess(IEOMSTLStatement awlStatement)
        => awlStatement.CheckIndirectAccess(null, awlStatement.GetParserOperandClass(), awlStatement.Operands[0]);

        /// <summary>
        /// Single `&amp;` makes the combination check run, and log, even when the type check has
        /// already failed.
        /// </summary>
        private bool ValidateTemplateParameters(IEOMSTLStatement generatedStatement, IStatementDataEOM statementData)
        {
            ICallInfo callInfo = generatedStatement.CallInfo;
            return ValidateTemplateTypes(callInfo, statementData) &
                   ValidateTemplateCombinations(callInfo);
        }

        private bool ValidateTemplateCombinations(ICallInfo callInfo)
        {
            // Looks up how this call's instruction is used at this compile unit and call UId, then
            // asks its implementation which kind of code generation it has for a fixed target
            // identifier. None is reported as an invalid combination of template values.
            TypeOfCodeGeneration typeOfCodeGeneration = callInfo.GenericInterface
                                                                 .GetInstructionUsageForLocation(CompileUnit.RefID, callInfo.UId)
                                                                 .InstructionImplementation
                                                                 .GetTypeOfCodeGeneration("Siemens.Welrator.IECPL");
            if (typeOfCodeGeneration == TypeOfCodeGeneration.None)
            {
                ErrorLogger.LogError(ElementTypeEOM.CallInfo, ErrorKindEOM.InvalidTemplateValueCombination,
                    new ExtendedErrorInfo()
                    {
                        CallInfoUId = callInfo.UId,
                        Name = callInfo.GenericInterface.Name
                    });
                return false;
            }

            return true;
        }

        /// <summary>
        /// For each (name, value) pair, fetches the software types allowed for that template
        /// parameter and converts the value string to a type with the converter. The pair passes if
        /// any allowed type name matches, ignoring case. Example: if the allowed names are Int and
        /// DInt and the value converts to a type named INT, the pair passes. Each mismatch is
        /// logged on its own and the loop goes on.
        /// </summary>
        private bool ValidateTemplateTypes(ICallInfo callInfo, IStatementDataEOM statementData)
        {
            bool valid = true;
            foreach (var templateType in statementData.CallInfo.TemplateType)
            {
                IEnumerable<string> typeNames = callInfo.GenericInterface.LibraryElementServices.GetTemplateParameterTypes(templateType.Item1, callInfo.TemplateCompiler).Select((ISplSwType type) => type.Name);
                if (!typeNames.Any(type => type.Equals(m_OperandTypeConverter.GetOperandSoftwareType(templateType.Item2).Name, StringComparison.InvariantCultureIgnoreCase)))
                {
                    ErrorLogger.LogError(ElementTypeEOM.CallInfo, ErrorKindEOM.UnsupportedTemplateParameterValue,
                        new ExtendedErrorInfo()
                        {
                            CallInfoUId = callInfo.UId,
                            TemplateName = templateType.Item1,
                            TemplateValue = templateType.Item2,
                            TemplateType = TemplateType.DataType
                        });
                    valid = false;
                }
            }
            return valid;
        }

        /// <summary>
        /// Overload for errors that only need the call info UId.
        /// </summary>
        private bool Validate(bool valid, ElementTypeEOM elementType, ErrorKindEOM errorKind, int callInfoUId)
            => Validate(valid, elementType, errorKind, () => new ExtendedErrorInfo()
            {
                CallInfoUId = callInfoUId
            });

        /// <summary>
        /// Logs only when the check failed and hands back the check result unchanged, so callers
        /// can chain it with `&amp;=`. When no factory is given, the logger receives null as the
        /// extra info.
        /// </summary>
        private bool Validate(bool valid, ElementTypeEOM elementType, ErrorKindEOM errorKind, Func<IExtendedErrorInfoEOM> errorInfo = null)
        {
            if (!valid)
            {
                ErrorLogger.LogError(elementType, errorKind, errorInfo?.Invoke());
            }

            return valid;
        }
        #endregion
    }
}
