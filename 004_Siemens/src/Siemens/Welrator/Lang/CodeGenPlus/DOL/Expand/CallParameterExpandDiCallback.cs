/*
 * Supplies debug information for call parameters while the expander copies them in or out:
 * OnCopyIn and OnCopyOut pick the CopyIn or CopyOut key and route into AttachOperand, which
 * branches on the operand type class. Each branch reads the operand through the debug operand
 * reader and returns the statements that read produces to the expander. The read value is attached
 * to whichever of the formal and actual parameter element ids are at least 1. It is then handed to
 * a copy-in or copy-out action that forwards it to the optional action list. Index and access
 * expansion produce no statements.
 */
using Siemens.Automation.Basics.Services;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.Compiler;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    using PlusGenerator = Siemens.Welrator.PlcLanguages.BlockLogic;

    internal class CallParameterExpandDiCallback : IPlusExpandCallback
    {
        /// <summary>
        /// The flag names serve as the key string passed to every Attach call and to the action
        /// list, so CopyIn and CopyOut values stay apart.
        /// </summary>
        private static readonly string s_CopyInKey = DebugRequestFlags.CopyIn.ToString();
        private static readonly string s_CopyOutKey = DebugRequestFlags.CopyOut.ToString();

        /// <summary>
        /// Adapts a software type and a bit size to the expander's operand type interface; it is
        /// used where the format type differs from the operand's own type, as in the timer branch.
        /// </summary>
        private sealed class Type : IPlusExpandOperandType
        {
            public static Type FromType(
                TypeClass type)
            {
                // Both the software type and the bit size are derived from the same type class, so
                // the format matches that type's width.
                return FromTypeAndSize(
                    TypeSystemUtilities.ToOperandSoftwareType(type, false),
                    IIECPLTypeSystemExtensions.TypeToBitsize(type));
            }

            public static Type FromTypeAndSize(
                ISplSwType type,
                uint bitSize)
            {
                return new Type
                {
                    OperandSoftwareType = type,
                    BitSize = bitSize
                };
            }

            private ISplSwType OperandSoftwareType { get; set; }

            /// <summary>
            /// A new RId2 is built on each read from the software type's Rid.
            /// </summary>
            public RId2 Rid { get { return new RId2(OperandSoftwareType.Rid); } }

            public TypeClass OperandType { get { return OperandSoftwareType.TypeClass; } }

            public uint BitSize { get; private set; }
        }

        protected readonly int m_CompileUnitId;
        protected readonly int m_FormalParameterElementId;
        protected readonly int m_ActualParameterElementId;
        /// <summary>
        /// Element ids below 1 mean no language element; every id check in this class compares
        /// against this value.
        /// </summary>
        protected const int c_MinValidLanguageUId = 1;
        /// <summary>
        /// May be null; the copy-in and copy-out actions use a null-conditional call, so no action
        /// runs then.
        /// </summary>
        private readonly ICallExpandDiActionList m_ExpandDiActions;
        private readonly IDebugOperandReader m_DebugOperandReader;
        private readonly PlusGenerator.DebugInfo.Plus.Compiler.IDebugInfoCreator m_DebugInfoCreator;

        public CallParameterExpandDiCallback(
            int compileUnitId,
            int formalParameterElementId,
            int actualParameterElementId,
            IDebugOperandReader debugOperandReader,
            PlusGenerator.DebugInfo.Plus.Compiler.IDebugInfoCreator debugInfoCreator,
            ICallExpandDiActionList expandDiActions)
        {
            // The reader and the creator are required, but the action list is not checked.
            if (null == debugOperandReader)
            {
                throw new ArgumentNullException("debugOperandReader");
            }
            if (null == debugInfoCreator)
            {
                throw new ArgumentNullException("debugInfoCreator");
            }
            m_CompileUnitId = compileUnitId;
            m_FormalParameterElementId = formalParameterElementId;
            m_ActualParameterElementId = actualParameterElementId;
            m_DebugOperandReader = debugOperandReader;
            m_DebugInfoCreator = debugInfoCreator;
            m_ExpandDiActions = expandDiActions;
        }

        /// <summary>
        /// Indexing and plain access add no debug statements here; only copy-in and copy-out
        /// produce any.
        /// </summary>
        public IEnumerable<IPlusStatement> OnIndex(
            IOperand resultOperand,
            IOperand srcOperand,
            IOperand outerOperand)
        {
            return Enumerable.Empty<IPlusStatement>();
        }

        public IEnumerable<IPlusStatement> OnAccess(
            IOperand resultOperand,
            IOperand srcOperand)
        {
            return Enumerable.Empty<IPlusStatement>();
        }

        public IEnumerable<IPlusStatement> OnCopyIn(
            IOperand resultOperand,
            IPlusExpandOperandType type)
        {
            return AttachCopyInDebugOperand(resultOperand, type);
        }

        public IEnumerable<IPlusStatement> OnCopyOut(
            IOperand resultOperand,
            IPlusExpandOperandType type)
        {
            return AttachCopyOutOperand(resultOperand, type);
        }

        private IEnumerable<IPlusStatement> AttachCopyInDebugOperand(
            IIdent resultOperand,
            IPlusExpandOperandType type)
        {
            return AttachOperand(s_CopyInKey, resultOperand, type, ExecuteCopyInAction);
        }

        private IEnumerable<IPlusStatement> AttachCopyOutOperand(
            IIdent resultOperand,
            IPlusExpandOperandType type)
        {
            return AttachOperand(s_CopyOutKey, resultOperand, type, ExecuteCopyOutAction);
        }

        private IEnumerable<IPlusStatement> AttachOperand(
            string key,
            IIdent resultOperand,
            IPlusExpandOperandType type,
            Action<PlusGenerator.DebugInfo.Plus.Compiler.IDebugValue, RId2, string> expandDiAction)
        {
            // TIMER and CITIMER operands need two reads, one for the value and one for the time
            // base, so they take a separate path.
            if (type.OperandType == TypeClass.WELRATOR_TYPE_TIMER ||
                type.OperandType == TypeClass.WELRATOR_TYPE_CITIMER)
            {
                return AttachTimerCounterDebugValues(resultOperand, type.OperandType, key, expandDiAction);
            }
            // A PBOOL given as a constant has its DWORD split into an area byte and a start
            // address instead of the operand being read.
            if (type.OperandType == TypeClass.WELRATOR_TYPE_PBOOL &&
                resultOperand is IConstant)
            {
                return AttachARefDebugValue(
                    (IConstant)resultOperand,
                    type,
                    key,
                    expandDiAction);
            }

            // Every other case reads the operand with its own type class and formats it with the
            // given type.
            var tcs = AttachDebugValue(
                resultOperand,
                type.OperandType,
                type,
                key,
                expandDiAction);

            return tcs;
        }

        private IEnumerable<IPlusStatement> AttachARefDebugValue(
            IConstant constantOperand,
            IPlusExpandOperandType type,
            string key,
            Action<PlusGenerator.DebugInfo.Plus.Compiler.IDebugValue, RId2, string> expandDiAction)
        {
            // Example: 0x12345678 gives storage area 0x12 and absolute start 0x345678; an area of
            // 0 leaves the area value null for CalculateARef.
            var val = constantOperand.ConstantValue.DwordVal;
            // The age read supplies the value both constants are created with, and its statements
            // are the only ones this branch returns.
            var ageValueReadStatements = m_DebugOperandReader.ReadAge();
            byte storageArea = (byte)((val & 0xFF000000) >> 24);
            PlusGenerator.DebugInfo.Plus.Compiler.IDebugValue customerRelatedStart =
                storageArea == 0 ? null : m_DebugInfoCreator.Get<PlusGenerator.DebugInfo.Plus.Calc.IConstant>().GetByte(storageArea, ageValueReadStatements.Value);

            uint absoluteStart = val & 0x00FFFFFF;
            PlusGenerator.DebugInfo.Plus.Compiler.IDebugValue address =
                m_DebugInfoCreator.Get<PlusGenerator.DebugInfo.Plus.Calc.IConstant>().GetDWord(absoluteStart, ageValueReadStatements.Value);

            PlusGenerator.DebugInfo.Plus.Compiler.IDebugValue aRef = m_DebugInfoCreator.Get<PlusGenerator.DebugInfo.Plus.Calc.IAddress>().CalculateARef(
                customerRelatedStart,
                address
                );

            // The computed reference is attached and handed to the action just like a read operand
            // value.
            AttachDebugValue(type, key, expandDiAction, aRef);

            return ageValueReadStatements.PlusStatements;
        }

        private IEnumerable<IPlusStatement> AttachTimerCounterDebugValues(
            IIdent resultOperand,
            TypeClass type,
            string key,
            Action<PlusGenerator.DebugInfo.Plus.Compiler.IDebugValue, RId2, string> expandDiAction
            )
        {
            //First we need an int with the timers value
            var resultInt = AttachDebugValue(resultOperand, TypeClass.WELRATOR_TYPE_INT,
                Type.FromType(type),
                key,
                (_, __, ___) => { });

            //Second we need a int with the timers time base
            var timeBase = TypeClass.WELRATOR_TYPE_TIMER == type
                ? TypeClass.WELRATOR_TYPE_TIME
                : TypeClass.WELRATOR_TYPE_BCD;

            // The second read uses the timer's own type class with TIME for TIMER or BCD for
            // CITIMER as the format, and only this value is passed to the action.
            var baseInt = AttachDebugValue(resultOperand, type, Type.FromType(timeBase),
                key,
                expandDiAction);

            // Statements of the value read come before those of the time base read.
            var allStatements = resultInt.Concat(baseInt);
            return allStatements;
        }

        private IEnumerable<IPlusStatement> AttachDebugValue(
            IIdent resultOperand,
            TypeClass tcsType,
            IPlusExpandOperandType formatType,
            string key,
            Action<PlusGenerator.DebugInfo.Plus.Compiler.IDebugValue, RId2, string> expandDiAction)
        {
            // GetLanguageElementId falls back to the formal id, so this skips only when both ids
            // are below 1, for example actual 0 and formal 0; actual 0 and formal 5 still reads.
            if (GetLanguageElementId() < c_MinValidLanguageUId)
            {
                return Enumerable.Empty<IPlusStatement>();
            }

            var readOperand = m_DebugOperandReader.ReadOperand(resultOperand, tcsType, formatType.BitSize);
            // A null read leaves nothing to attach, so no statements are emitted.
            if (null == readOperand)
            {
                return Enumerable.Empty<IPlusStatement>();
            }
            var resultOperandValue = readOperand.Value;

            AttachDebugValue(formatType, key, expandDiAction, resultOperandValue);

            return readOperand.PlusStatements;
        }

        /// <summary>
        /// Protected and virtual so a derived class can change how a value is attached; this
        /// version attaches to each valid id and then always runs the action.
        /// </summary>
        protected virtual void AttachDebugValue(
            IPlusExpandOperandType formatType,
            string key,
            Action<PlusGenerator.DebugInfo.Plus.Compiler.IDebugValue, RId2, string> expandDiAction,
            PlusGenerator.DebugInfo.Plus.Compiler.IDebugValue resultOperandValue)
        {
            if (m_FormalParameterElementId >= c_MinValidLanguageUId)
            {
                resultOperandValue.Attach(
                    m_CompileUnitId,
                    m_FormalParameterElementId,
                    key,
                    formatType.Rid);
            }

            // When both ids are valid the value is attached twice with the same key and Rid, once
            // per element.
            if (m_ActualParameterElementId >= c_MinValidLanguageUId)
            {
                resultOperandValue.Attach(
                    m_CompileUnitId,
                    m_ActualParameterElementId,
                    key,
                    formatType.Rid);
            }
            // Runs even when neither id was attached.
            expandDiAction(resultOperandValue, formatType.Rid, key);
        }

        private void ExecuteCopyInAction(PlusGenerator.DebugInfo.Plus.Compiler.IDebugValue parameterValue, RId2 monitoringRid, string key)
        {
            // The params carry the preferred element id: the actual one when valid, else the
            // formal one.
            m_ExpandDiActions?.OnCopyIn(new CallParameterExpandDiActionParams(
                m_CompileUnitId,
                GetLanguageElementId(),
                parameterValue,
                monitoringRid,
                key));
        }

        private void ExecuteCopyOutAction(PlusGenerator.DebugInfo.Plus.Compiler.IDebugValue parameterValue, RId2 monitoringRid, string key)
        {
            m_ExpandDiActions?.OnCopyOut(new CallParameterExpandDiActionParams(m_CompileUnitId, GetLanguageElementId(),
               parameterValue,
               monitoringRid,
               key));
        }

        /// <summary>
        /// Prefers the actual parameter element and falls back to the formal one without checking
        /// it, so the result can still be below 1.
        /// </summary>
        private int GetLanguageElementId()
        {
            if (m_ActualParameterElementId < c_MinValidLanguageUId)
            {
                return m_FormalParameterElementId;
            }

            return m_ActualParameterElementId;
        }
    }
}
