using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;

using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.API.StlCompiler.Internal;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Diagnostics;
using Siemens.Welrator.Lang.FLDiagram.DebugInfoSTL;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.RunTime;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.NamedValueType.Internal;
using Siemens.Welrator.Lang.NamedValueTypes.TIA.DOLInternal;
using Siemens.Welrator.Lang.PL.Interface.Extensions;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.PLInternal.STLExt;
using Siemens.Welrator.Lang.Toolbox.DotNet;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;

using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Awl;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLXRef;
using Siemens.Welrator.PlcLanguages.BlockLogic.Util;
using Siemens.Welrator.PlcLanguages.Diagnostics;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLRegEx;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement
{
	public partial class AwlStatement :
		IAwlStatement, STL.PlcMigration.Interface.VelvoTroMigrationStlStatement, STL.EOM.Implementation.Interface.IEOMSTLStatement, IAwlStatementInternal
#region Debug
		,
		Lang.FLDiagram.DebugInfo.IDebugInfoSTLStatement
#endregion
	{
		#region Private helper

		#region CheckConstantForClassicCPU

		/// <summary>
		/// This Methods checks if the specified statement has a constant operand which is used with an
		/// operator that is not permitted with constants. Some operators are only permitted with ANY, POINTER and BLOCK.
		/// </summary>
		/// <param name="errorObject">The object that logs the parse errors and warnings.</param>
		/// <returns>True if statement or no operator uses a constant. False in all other cases.</returns>
		bool CheckConstantForClassicCPU(IErrorLogger errorObject)
		{
			bool returnValue = true;
			IConstant constant = Operands[0].Operand as IConstant;
			// Plus CPUs skip this check entirely, and a statement whose first operand is not a
			// constant always passes.
			if (constant == null || IsPlusPlc()) {
				return returnValue;			//do nothing
			}

			var type = constant.Type.TypeClass;
			// Any through Block is an inclusive range of the enum, so every type class ordered
			// between those two also counts as not allowed with a constant, as do Struct and
			// Array.
			if (type >= TypeClass.Any && type <= TypeClass.Block || (type == TypeClass.Struct || type == TypeClass.Array)) {
				returnValue = false;
			}
			if (!returnValue)
			{
				LogError(Operands[0].UId, BlockLogicError.AwlStatement_WrongDataType, errorObject);
			}
			return returnValue;
		}
		#endregion

		#region CheckNoOperand

		/// <summary>
		/// This methods checks if the specified STL Statement has a valid combination of operator and condition.
		/// In some cases MCRA-nesting depends on a specific CC-Condition.
		/// Also, if a statement has no operand, the operation must allow this.
		/// </summary>
		/// <param name="errorObject">The object that logs the parse errors and warnings.</param>
		/// <param name="operandSet">The set of operands belonging to the current operation.</param>
		/// <returns>True if parsing was successful. False if an error occured.</returns>
		bool CheckNoOperand(IErrorLogger errorObject, ParserOperandClass operandSet)
		{
			bool returnValue = true;
			// MCR, MCRA, MCRD, MCRDA and every operator from Save through Go0 are exempt from both
			// the condition check and the missing-operand check.
			if (Operation != AwlOperator.MCR && Operation != AwlOperator.MCRA &&	// MCRx
				Operation != AwlOperator.MCRD && Operation != AwlOperator.MCRDA &&	// MCRxD
				((Operation < AwlOperator.Save) || (Operation > AwlOperator.Go0)))
			{
				if (StatementCondition != Condition.None)
				{
					// A condition is accepted only when the operand set of the operation includes
					// COND. Otherwise the statement is marked LV and reported as a wrong CC.
					if ((operandSet & ParserOperandClass.COND) == 0)
					{
						returnValue = false;
						Valid = TokenProperty.LV;
						LogError(UId, BlockLogicError.AwlStatement_WrongCC, errorObject, "CPU-Flag");
					}
				}
				else if ((operandSet & ParserOperandClass.EMPTY) != ParserOperandClass.EMPTY)
				{
					returnValue = false;
					Valid = TokenProperty.WV;
					LogError(UId, BlockLogicError.AwlStatement_MissingOperand, errorObject);
				}
			}
			// The block-call operators are switched to their _DB forms even when the checks above
			// failed, so later steps only ever see the _DB variants.
			if (Operation == AwlOperator.FC) {
				Operation = AwlOperator.FC_DB;
			} else if (Operation == AwlOperator.SFC) {
				Operation = AwlOperator.SFC_DB;
			} else if (Operation == AwlOperator.FB) {
				Operation = AwlOperator.FB_DB;
			} else if (Operation == AwlOperator.SFB) {
				Operation = AwlOperator.SFB_DB;
			}
			return returnValue;
		}
		#endregion

		#region CheckLarTarOperation

		/// <summary>
		/// Checks if the local address register AR1, AR2 is used correct. No warnings will be made here so this will differ from the FST warnings.
		/// </summary>
		/// <param name="operandRange">The OperandRange specifies the access range of an ident. The range can be changed with LAR1 or LAR2.</param>
		/// <param name="operand">An Operand</param>
		/// <param name="type">The type class of the operand.</param>
		/// <param name="errorObject">The object that logs the parse errors and warnings.</param>
		/// <returns>True if the access is valid. False otherwise.</returns>

		private bool CheckLarTarOperation(OperandRange operandRange, IIdent operand, TypeClass type, IErrorLogger errorObject)
		{
			bool statementFine = true;
			bool largerThanBit = false;
			bool isPlusCpu = IsPlusPlc();

			// A non-Plus CPU may not use AR1/AR2 on FB parameter or static accesses unless the
			// enclosing block carries the IsSimaticSymbol attribute. This error replaces the range
			// and width checks below.
			if (!isPlusCpu && IdentFactoryExtensions.IsFBParaStatAccess(operand as IInterfaceAccess) && !((IBlockBase)(ICodeBlock)CompileUnit.Parent).GetBlockAttribute(PLInterface.BlockAttribute.IsSimaticSymbol))
			{
				LogError(Operands[0].UId, BlockLogicError.AwlStatement_WrongCC, errorObject, "AR1/AR2");
				statementFine = false;
			}
			else if (operandRange < OperandRange.FBLocal1 || operandRange > OperandRange.DBRegister2 ||
				(
				 operand.Scope != OperandScope.Local && !isPlusCpu && !IdentInfo.IsTempAccess(operand as IInterfaceAccess)
			))
			{
				if (operand is IInterfaceAccess)
				{
					IInterfaceAccess interfaceAccess = operand as IInterfaceAccess;
					if (((IIECPLObject)CompileUnit.Parent).Blocktype == BlockClass.DataBlock ||
						(interfaceAccess.IsFieldAccess() && (interfaceAccess as ISimaticStorage).Section == Section.Static))
					{
						largerThanBit = true;
					}
				}
				else
				{
					largerThanBit = true;
				}
			}
			// Even when the range is acceptable, any operand wider than a bit is reported with the
			// same dereference error. Only one error is logged either way.
			if (statementFine && type.TypeToWidth() != OperandWidth.Bit)
			{
				largerThanBit = true;
			}
			if (largerThanBit)
			{
				LogError(Operands[0].UId, BlockLogicError.AwlStatement_WrongDerefenceTarget, errorObject);
				statementFine = false;
			}
			return statementFine;
		}
		#endregion


		#region GetSplType

		/// <summary>
		/// Create a TypeClass object based on the type and the number argument given. This should only be used for types where the number is to specify the size.
		/// </summary>
		/// <param name="number">The size of the type.</param>
		/// <param name="type">The interface type. Check the type system for reference.</param>
		/// <param name="name">The name of the type.</param>
		/// <returns>The according SPL.TypeClass.</returns>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "complexity is on the same level as others")]
		private static Lang.Types.DOLExternal.TypeSystem.ISplSwType GetSplType(int number, TypeClass type, String name)
		{
			// A negative number wraps around when cast to uint, so callers must pass a
			// non-negative size.
			return SplTypes.GetCompatibilityWrapperFactory().CreateType(type, (uint)number, name);
		}
		#endregion

		#endregion
        #region Public interface methods & properties

        #region SetOperand

        /// <summary>
        /// This methods sets the specified identification to the specified operand. If the statement has no operands
        /// a ReferenceChain with one element will be created.
        /// </summary>
        /// <param name="operandNumber">The number of the operand to set the reference.</param>
        /// <param name="uid">The uid of the element that is to be referenced.</param>
        /// <param name="ident">The reference to an operand that is directly connected to the statement.</param>
        /// <returns>True if bit access was detected. Important: You would like to use AddBitOperand() instead. This flag is used by the VS integration.</returns>
        public bool SetOperand(int operandNumber, int uid, IIdent ident)
        {
            return SetOperand(operandNumber, CreateReference(uid, ident));
        }

		/// <summary>
		/// This methods sets the specified identification to the specified operand. If the statement has no operands
		/// a ReferenceChain with one element will be created.
		/// </summary>
        /// <param name="operand">The operand to be set to the statement.</param>
        /// <param name="compileUnit">Sets the compileUnit.</param>
		/// <returns>True if bit access was detected. Important: You would like to use AddBitOperand() instead. This flag is used by the VS integration.</returns>
		public bool SetOperand(IReference operand, ICompileUnit compileUnit)
		{
            // Both arguments are checked before any state changes, so a null argument leaves
            // CompileUnit and the net id unchanged.
            if (operand == null) {
                throw new ArgumentNullException("operand");
            }
            if (compileUnit == null) {
                throw new ArgumentNullException("compileUnit");
            }
			CompileUnit = compileUnit;
			// The net id is taken from the compile unit before the operand is set, because the
			// cross-reference location built in SetOperand reads m_NetID.
			m_NetID = compileUnit.RefID;
			return SetOperand(0, operand);
		}

        /// <summary>
        /// This methods sets the specified identification to the specified operand. If the statement has no operands
        /// a ReferenceChain with one element will be created.
        /// </summary>
        /// <param name="operandNumber">The number of the operand to set the reference.</param>
        /// <param name="uid">The uid of the element that is to be referenced.</param>
        /// <param name="ident">The reference to an operand that is directly connected to the statement.</param>
        /// <returns>True if bit access was detected. Important: You would like to use AddBitOperand() instead. This flag is used by the VS integration.</returns>
        bool STL.EOM.Implementation.Interface.IEOMSTLStatement.SetOperand(int operandNumber, int uid, IIdent ident) {
            // Unlike the public overload, this one never recalculates range and width.
            return SetOperand(operandNumber, CreateReference(uid, ident), callFillStatementByVariable: false);
        }

        /// <summary>
		/// This methods sets the specified identification to the specified operand. If the statement has no operands
		/// a ReferenceChain with one element will be created.
		/// </summary>
		/// <param name="operandNumber">The number of the operand to set the reference.</param>
		/// <param name="newReference">The reference to an operand that is directly connected to the statement.</param>
		/// <param name="callFillStatementByVariable">True if range and width are to be recalculated from the operand.</param>
		/// <returns>True if bit access was detected. Important: You would like to use AddBitOperand() instead. This flag is used by the VS integration.</returns>
        private bool SetOperand(int operandNumber, IReference newReference, bool callFillStatementByVariable = true) {
            if (newReference == null) {
                throw new ArgumentNullException("newReference");
            }
			bool returnValue = true;
			// The operand is stored before its cross-reference location is built, and the location
			// is attached to the stored entry.
			Operands[operandNumber] = newReference;

			//Generate the reference location.
			Lang.CrossReference.DOLExternal.CrossRefLocation temp = new Lang.CrossReference.DOLExternal.CrossRefLocation();
			temp.NetId = m_NetID;
			temp.UId = newReference.UId;
			// The access kind is always looked up for operand position 1, whatever operandNumber
			// is.
			temp.AccessKind = AwlTables.Usage(((IStatement)this).Operation, 1);
			temp.OperationId = (int)Operation;
			Operands[operandNumber].TempXRefLocation = temp;

			// The first operand to be set fixes the access to Absolute. An access that has already
			// been set is kept.
			if (OperandAccess == AwlAccess.Empty)
			{
				OperandAccess = AwlAccess.Absolute;
			}

			// Range and width are derived only from operand 0 and only for absolute access. The
			// EOM path skips this step and leaves Range and Width untouched.
			if (OperandAccess == AwlAccess.Absolute && operandNumber == 0 && callFillStatementByVariable)
			{
                Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange range;
                Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth width;
                returnValue = FillStatementByVariable(out range, out width);
                Range = range;
                Width = width;
			}
			return returnValue;
		}
#endregion

		#region UpdateXRefLocations

		/// <summary>
		/// Method updates XRefLocations for STL. RefID must exits. STL has to be code block!
		/// </summary>
		/// <param name="respectLogOnlyError">True if no update for log only errors has to be done. False otherwise.</param>
		/// <returns></returns>
		public bool UpdateXRefLocations(bool respectLogOnlyError = true)
		{
			// Statements flagged LogOnlyError return false without touching the cross-references,
			// unless the caller passes false.
			if (respectLogOnlyError && LogOnlyError)
			{
				return false;
			}
			// A net id of 0 means no compile unit has been assigned, and updating locations
			// against it throws.
			if (NetID == 0)
			{
				throw new InvalidOperationException(String.Format("Update XRefLocations for STL can not work with CompileUnit Id '{0}'.", NetID));
			}
			return new STLXRefUpdate(this, CompileUnit, NetID).UpdateXRefLocations();
		}

		/// <summary>
		/// Method updates XRefLocations for STL. RefID must exits. STL has to be code block!
		/// </summary>
		/// <returns></returns>
		bool STL.PlcMigration.Interface.VelvoTroMigrationStlStatement.UpdateXRefLocations()
		{
			// Migration always updates the locations, even for statements flagged LogOnlyError.
			return UpdateXRefLocations(false);
		}

		#endregion
		#region SetRangeWidthDirect

		/// <summary>
		/// In some cases there is the need to recalculate range of operator/operand combination.
		/// </summary>
		internal void SetRangeWidthDirect()
		{
			OperandRange range;
			OperandWidth width;
			// The boolean result is ignored here, and Range and Width are overwritten with
			// whatever FillStatementByVariable returns.
			FillStatementByVariable(out range, out width);
			Range = range;
			Width = width;
		}
		#endregion

		#endregion
	}
}
