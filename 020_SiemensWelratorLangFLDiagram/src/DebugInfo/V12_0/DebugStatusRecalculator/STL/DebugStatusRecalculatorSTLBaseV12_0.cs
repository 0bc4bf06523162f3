/*
 * Provides the shared base for recalculating the debug status of STL statements: derived classes
 * implement the per-instruction calculations, each taking a DebugValueContainerSTLV12_0 and
 * returning an int. This base turns operator variants into calls to those calculations. Wrappers
 * such as CalcA, CalcBE, CalcCall and the timer, counter and shift methods pass a fixed
 * AwlOperator or TypeClass to a protected abstract worker. CalcAdd and CalcCompare instead read
 * the container's own AwlOperator. Helpers test StatusValid on debug values so derived code can
 * tell whether a column or the editor values need recalculating. Both constructor dependencies are
 * required and shared with derived classes through protected properties.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugUnitSupplier;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugStatusRecalculator.STL
{
	/// <summary>
	/// Derived classes must implement every abstract Calc method and the three column getters; the
	/// concrete public methods below only choose arguments and forward, so the actual status
	/// computation lives entirely in the subclass.
	/// </summary>
	internal abstract class DebugStatusRecalculatorSTLBaseV12_0
	{
		/// <summary>
		/// Assigned only in the constructor after a null check, so it is never null once an
		/// instance exists; derived classes reach it through IdentCacheFacade.
		/// </summary>
		private IIdentCacheFacade m_IdentCacheFacade;

		/// <summary>
		/// Also assigned only in the constructor after a null check and exposed read-only through
		/// DebugInformationFactory.
		/// </summary>
		private IDebugInformationFactory m_DebugInformationFactory;

		#region Protected
		protected IIdentCacheFacade IdentCacheFacade => m_IdentCacheFacade;

		protected IDebugInformationFactory DebugInformationFactory => m_DebugInformationFactory;
		#endregion Protected

		#region Abstract
		/// <summary>
		/// The three column getters supply the debug values checked by the matching
		/// RecalcNeededForCalcDebugValueForColumn helpers; returning null from a getter makes that
		/// helper report that no recalculation is needed.
		/// </summary>
		protected abstract IDebugValueRecalculateableV12_0 GetCalcDebugValueForColumnRLO(DebugValueContainerSTLV12_0 debugValueContainer);

		protected abstract IDebugValueRecalculateableV12_0 GetCalcDebugValueForColumnOperand(DebugValueContainerSTLV12_0 debugValueContainer);

		protected abstract IDebugValueRecalculateableV12_0 GetCalcDebugValueForColumnExtra(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int RecalculateStatementMethodDummy(DebugValueContainerSTLV12_0 statementDebugValueContainer);

		public abstract int CalcOpenBracket(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcAw_Ad(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcOw_Od(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcXw_Xd(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcBTI(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcBTD(DebugValueContainerSTLV12_0 debugValueContainer);

		/// <summary>
		/// The protected workers that take an AwlOperator, TypeClass or flag are the shared
		/// implementations behind the public wrappers; for example CalcBE, CalcBEA and CalcBEC all
		/// land here with different operators.
		/// </summary>
		protected abstract int CalcBlockEnd(DebugValueContainerSTLV12_0 debugValueContainer, AwlOperator awlOperator);

		protected abstract int CalcBooleanLogic(DebugValueContainerSTLV12_0 debugValueContainer, AwlOperator awlOperator, bool negatedOperand);

		public abstract int CalcAdd(DebugValueContainerSTLV12_0 debugValueContainer, TypeClass operandType);

		public abstract int CalcAddAr(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcAssign(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcCompare(DebugValueContainerSTLV12_0 debugValueContainer, GateTypeInternal operation, TypeClass operandType);

		public abstract int CalcCac_Car_Cdb(DebugValueContainerSTLV12_0 debugValueContainer);

		protected abstract int CalcCallInternal(DebugValueContainerSTLV12_0 debugValueContainer, AwlOperator awlOperator);

		public abstract int CalcCaw_Cad(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcClr(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcDivD(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcDivI(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcDTB(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcFall(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcFree(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcITB(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcITD(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcEqI(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcJumps(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcL(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcLar(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcLStw(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcModD(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcMulD(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcMulI(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcNegD(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcNegI(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcNot(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcPush_Pop(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcR(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcRise(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcRealArithmethics(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcRLD(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcRLDA(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcRRD(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcRRDA(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcS(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcRND(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcRNDCeil(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcRNDFloor(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcTrunc(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcSave(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcSet(DebugValueContainerSTLV12_0 debugValueContainer);

		protected abstract int CalcTimer(DebugValueContainerSTLV12_0 debugValueContainer, AwlOperator awlOperator);

		protected abstract int CalcSimaticCounter(DebugValueContainerSTLV12_0 debugValueContainer, AwlOperator awlOperator);

		protected abstract int CalcSL(DebugValueContainerSTLV12_0 debugValueContainer, TypeClass operandType);

		protected abstract int CalcSR(DebugValueContainerSTLV12_0 debugValueContainer, TypeClass operandType);

		public abstract int CalcSubD(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcSubI(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcT(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcTar(DebugValueContainerSTLV12_0 debugValueContainer);

		public abstract int CalcTStw(DebugValueContainerSTLV12_0 debugValueContainer);
		#endregion Abstract

		/// <summary>
		/// Checks identCacheFacade before debugInformationFactory, so when both are null the
		/// exception names identCacheFacade; no field is assigned unless both checks pass.
		/// </summary>
		public DebugStatusRecalculatorSTLBaseV12_0(IIdentCacheFacade identCacheFacade, IDebugInformationFactory debugInformationFactory)
		{
			if (identCacheFacade == null)
			{
				throw new ArgumentNullException("identCacheFacade");
			}
			if (debugInformationFactory == null)
			{
				throw new ArgumentNullException("debugInformationFactory");
			}
			m_IdentCacheFacade = identCacheFacade;
			m_DebugInformationFactory = debugInformationFactory;
		}

		#region Protected
		/// <summary>
		/// Returns true as soon as one editor debug value has StatusValid false; a null container,
		/// a null array or an empty array all give false. Each element must implement
		/// IDebugValueRecalculateableV12_0 or the explicit cast throws InvalidCastException, while
		/// a null element passes the cast and counts as not needing recalculation.
		/// </summary>
		protected bool ContainsInvalidEditorDebugValues(DebugValueContainerSTLV12_0 debugValueContainer)
		{
			bool containsInvalid = false;
			if (debugValueContainer != null && debugValueContainer.EditorDebugValues != null && debugValueContainer.EditorDebugValues.Length != 0)
			{
				IDebugValueSTX[] editorDebugValues = debugValueContainer.EditorDebugValues;
				foreach (IDebugValue debugValue in editorDebugValues)
				{
					if (RecalcNeededForDebugValue((IDebugValueRecalculateableV12_0)debugValue))
					{
						containsInvalid = true;
						// Stopping at the first invalid value is enough, because the result only
						// records whether any value is invalid, not how many.
						break;
					}
				}
			}
			return containsInvalid;
		}

		/// <summary>
		/// Delegates to the derived getter, so the outcome depends on which value the subclass
		/// treats as the RLO column for this container.
		/// </summary>
		protected bool RecalcNeededForCalcDebugValueForColumnRLO(DebugValueContainerSTLV12_0 debugValueContainer)
		{
			return RecalcNeededForDebugValue(GetCalcDebugValueForColumnRLO(debugValueContainer));
		}

		protected bool RecalcNeededForCalcDebugValueForColumnOperand(DebugValueContainerSTLV12_0 debugValueContainer)
		{
			return RecalcNeededForDebugValue(GetCalcDebugValueForColumnOperand(debugValueContainer));
		}

		protected bool RecalcNeededForCalcDebugValueForColumnExtra(DebugValueContainerSTLV12_0 debugValueContainer)
		{
			return RecalcNeededForDebugValue(GetCalcDebugValueForColumnExtra(debugValueContainer));
		}

		/// <summary>
		/// A missing value (null) is treated as needing no recalculation; only an existing value
		/// whose StatusValid is false returns true.
		/// </summary>
		protected bool RecalcNeededForDebugValue(IDebugValueRecalculateableV12_0 debugValue)
		{
			if (debugValue != null)
			{
				return !debugValue.StatusValid;
			}
			return false;
		}
		#endregion Protected

		#region Public
		/// <summary>
		/// The six boolean wrappers share one worker and differ only in the AwlOperator passed (A,
		/// O or X) and in negatedOperand; CalcAN, CalcON and CalcXN pass true.
		/// </summary>
		public int CalcA(DebugValueContainerSTLV12_0 debugValueContainer)
		{
			return CalcBooleanLogic(debugValueContainer, AwlOperator.A, negatedOperand: false);
		}

		public int CalcAN(DebugValueContainerSTLV12_0 debugValueContainer)
		{
			return CalcBooleanLogic(debugValueContainer, AwlOperator.A, negatedOperand: true);
		}

		public int CalcO(DebugValueContainerSTLV12_0 debugValueContainer)
		{
			return CalcBooleanLogic(debugValueContainer, AwlOperator.O, negatedOperand: false);
		}

		public int CalcON(DebugValueContainerSTLV12_0 debugValueContainer)
		{
			return CalcBooleanLogic(debugValueContainer, AwlOperator.O, negatedOperand: true);
		}

		public int CalcX(DebugValueContainerSTLV12_0 debugValueContainer)
		{
			return CalcBooleanLogic(debugValueContainer, AwlOperator.X, negatedOperand: false);
		}

		public int CalcXN(DebugValueContainerSTLV12_0 debugValueContainer)
		{
			return CalcBooleanLogic(debugValueContainer, AwlOperator.X, negatedOperand: true);
		}

		/// <summary>
		/// The block-end wrappers differ only in the operator passed, so CalcBlockEnd must branch
		/// on it if BE, BEA and BEC are to behave differently.
		/// </summary>
		public int CalcBE(DebugValueContainerSTLV12_0 debugValueContainer)
		{
			return CalcBlockEnd(debugValueContainer, AwlOperator.BE);
		}

		public int CalcBEA(DebugValueContainerSTLV12_0 debugValueContainer)
		{
			return CalcBlockEnd(debugValueContainer, AwlOperator.BEA);
		}

		public int CalcBEC(DebugValueContainerSTLV12_0 debugValueContainer)
		{
			return CalcBlockEnd(debugValueContainer, AwlOperator.BEC);
		}

		/// <summary>
		/// Maps the container's operator to a TypeClass for the typed overload: AddD gives DInt,
		/// AddI gives Int and AddR gives Real. The AdI variants, and any operator not listed, pass
		/// TypeClass.Undefined. A null container returns 0 without calling the overload.
		/// </summary>
		public int CalcAdd(DebugValueContainerSTLV12_0 debugValueContainer)
		{
			int result = 0;
			if (debugValueContainer != null)
			{
				TypeClass operandType = TypeClass.Undefined;
				switch (debugValueContainer.AwlOperator)
				{
				// These three cases assign the same value operandType already holds, so they
				// produce the same outcome as an operator outside the switch.
				case AwlOperator.AdI:
				case AwlOperator.AdI_2address:
				case AwlOperator.AdI_3address:
					operandType = TypeClass.Undefined;
					break;
				case AwlOperator.AddD:
					operandType = TypeClass.DInt;
					break;
				case AwlOperator.AddI:
					operandType = TypeClass.Int;
					break;
				case AwlOperator.AddR:
					operandType = TypeClass.Real;
					break;
				}
				// Overload resolution picks CalcAdd(container, TypeClass) here, not this method,
				// because of the second argument; the sum starts at 0, so result equals that
				// call's return value.
				result += CalcAdd(debugValueContainer, operandType);
			}
			return result;
		}

		/// <summary>
		/// Derives two independent arguments from one operator: the first switch picks the
		/// comparison gate and the second the operand type. For example, LessEqualR yields
		/// GateTypeInternal.Le with TypeClass.Real, and GreaterD yields Gt with DInt. An operator
		/// absent from both switches is forwarded as Undef and Undefined rather than rejected. A
		/// null container returns 0.
		/// </summary>
		public int CalcCompare(DebugValueContainerSTLV12_0 debugValueContainer)
		{
			int result = 0;
			if (debugValueContainer != null)
			{
				GateTypeInternal operation = GateTypeInternal.Undef;
				TypeClass operandType = TypeClass.Undefined;
				AwlOperator awlOperator = debugValueContainer.AwlOperator;
				switch (awlOperator)
				{
				case AwlOperator.EqualI:
				case AwlOperator.EqualR:
				case AwlOperator.EqualD:
					operation = GateTypeInternal.Eq;
					break;
				case AwlOperator.LessEqualI:
				case AwlOperator.LessEqualR:
				case AwlOperator.LessEqualD:
					operation = GateTypeInternal.Le;
					break;
				case AwlOperator.LessI:
				case AwlOperator.LessR:
				case AwlOperator.LessD:
					operation = GateTypeInternal.Lt;
					break;
				case AwlOperator.NotEqualI:
				case AwlOperator.NotEqualR:
				case AwlOperator.NotEqualD:
					operation = GateTypeInternal.Ne;
					break;
				case AwlOperator.GreaterEqualI:
				case AwlOperator.GreaterEqualR:
				case AwlOperator.GreaterEqualD:
					operation = GateTypeInternal.Ge;
					break;
				case AwlOperator.GreaterI:
				case AwlOperator.GreaterR:
				case AwlOperator.GreaterD:
					operation = GateTypeInternal.Gt;
					break;
				}
				switch (awlOperator)
				{
				case AwlOperator.LessEqualD:
				case AwlOperator.NotEqualD:
				case AwlOperator.GreaterEqualD:
				case AwlOperator.LessD:
				case AwlOperator.GreaterD:
				case AwlOperator.EqualD:
					operandType = TypeClass.DInt;
					break;
				case AwlOperator.LessEqualI:
				case AwlOperator.NotEqualI:
				case AwlOperator.GreaterEqualI:
				case AwlOperator.LessI:
				case AwlOperator.GreaterI:
				case AwlOperator.EqualI:
					operandType = TypeClass.Int;
					break;
				case AwlOperator.LessEqualR:
				case AwlOperator.NotEqualR:
				case AwlOperator.GreaterEqualR:
				case AwlOperator.LessR:
				case AwlOperator.GreaterR:
				case AwlOperator.EqualR:
					operandType = TypeClass.Real;
					break;
				}
				result += CalcCompare(debugValueContainer, operation, operandType);
			}
			return result;
		}

		/// <summary>
		/// Call, UC and CC share CalcCallInternal; the only difference the worker sees is the
		/// AwlOperator passed.
		/// </summary>
		public int CalcCall(DebugValueContainerSTLV12_0 debugValueContainer)
		{
			return CalcCallInternal(debugValueContainer, AwlOperator.Call);
		}

		public int CalcUC(DebugValueContainerSTLV12_0 debugValueContainer)
		{
			return CalcCallInternal(debugValueContainer, AwlOperator.UC);
		}

		public int CalcCC(DebugValueContainerSTLV12_0 debugValueContainer)
		{
			return CalcCallInternal(debugValueContainer, AwlOperator.CC);
		}

		/// <summary>
		/// The five timer wrappers (Pulse, Extend, Retentive, OffDelay, OnDelay) all forward to
		/// CalcTimer, which receives the operator and must branch on it.
		/// </summary>
		public int CalcPulse(DebugValueContainerSTLV12_0 debugValueContainer)
		{
			return CalcTimer(debugValueContainer, AwlOperator.Pulse);
		}

		public int CalcExtend(DebugValueContainerSTLV12_0 debugValueContainer)
		{
			return CalcTimer(debugValueContainer, AwlOperator.Extend);
		}

		public int CalcRetentive(DebugValueContainerSTLV12_0 debugValueContainer)
		{
			return CalcTimer(debugValueContainer, AwlOperator.Retentive);
		}

		public int CalcOffDelay(DebugValueContainerSTLV12_0 debugValueContainer)
		{
			return CalcTimer(debugValueContainer, AwlOperator.OffDelay);
		}

		public int CalcOnDelay(DebugValueContainerSTLV12_0 debugValueContainer)
		{
			return CalcTimer(debugValueContainer, AwlOperator.OnDelay);
		}

		/// <summary>
		/// CD and CU share CalcSimaticCounter and are told apart only by the operator argument.
		/// </summary>
		public int CalcCD(DebugValueContainerSTLV12_0 debugValueContainer)
		{
			return CalcSimaticCounter(debugValueContainer, AwlOperator.CD);
		}

		public int CalcCU(DebugValueContainerSTLV12_0 debugValueContainer)
		{
			return CalcSimaticCounter(debugValueContainer, AwlOperator.CU);
		}

		/// <summary>
		/// Left shifts pass Word or DWord to CalcSL so the worker knows the operand width.
		/// </summary>
		public int CalcSLW(DebugValueContainerSTLV12_0 debugValueContainer)
		{
			return CalcSL(debugValueContainer, TypeClass.Word);
		}

		public int CalcSLD(DebugValueContainerSTLV12_0 debugValueContainer)
		{
			return CalcSL(debugValueContainer, TypeClass.DWord);
		}

		/// <summary>
		/// CalcSRW, CalcSRD, CalcSSI and CalcSSD all reach the same CalcSR worker, and the
		/// TypeClass is the only distinction: Word and DWord for SRW and SRD, Int and DInt for SSI
		/// and SSD. CalcSR therefore has to tell the four cases apart by type class alone.
		/// </summary>
		public int CalcSRW(DebugValueContainerSTLV12_0 debugValueContainer)
		{
			return CalcSR(debugValueContainer, TypeClass.Word);
		}

		public int CalcSRD(DebugValueContainerSTLV12_0 debugValueContainer)
		{
			return CalcSR(debugValueContainer, TypeClass.DWord);
		}

		public int CalcSSI(DebugValueContainerSTLV12_0 debugValueContainer)
		{
			return CalcSR(debugValueContainer, TypeClass.Int);
		}

		public int CalcSSD(DebugValueContainerSTLV12_0 debugValueContainer)
		{
			return CalcSR(debugValueContainer, TypeClass.DInt);
		}
		#endregion Public
	}
}
