/*
 * Builds the debug-information elements for a list of STL classic statements. It first turns the
 * per-statement debug items into elements keyed by UID, merging items that share a UID. It then
 * walks the statement list once and enriches each statement's element: call-parameter addresses
 * for calls, an operand reference id, breakpoint, single-step and last-statement look-at points
 * copied from the jump or status SAC, re-keyed jump points, recalculation info and call-path
 * triggers. Every helper reads and writes the m_DIElements dictionary, which
 * CreateDebugInformationSTLClassic recreates on each call. The steps therefore only mean something
 * inside that call, and the constructor supplies the working context, extraction interface and
 * ident info that the call-parameter code needs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenClassic.DOLInternal;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using ELookAt = Siemens.Welrator.Lang.CodeGenClassic.DOLInternal.StatusTarget;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.UnitInformationCreator
{
    /// <summary>
    /// An instance can serve several CreateDebugInformationSTLClassic calls, because the element
    /// dictionary is rebuilt each time. Two calls must not overlap on one instance, since both
    /// would share that instance field.
    /// </summary>
    internal class DebugInformationCreatorSTLClassicV12_0
    {
        #region Properties

        /// <summary>
        /// Set once by the constructor and never null afterwards. It is only read to build the
        /// patch-call-info helper in IsCallInfoParamUpdateRequired.
        /// </summary>
        private ICompileUnit m_CompileUnit;
        private ICompileUnit CompileUnit => m_CompileUnit;

        /// <summary>
        /// Resolved from the compile unit's parent in the constructor. It supplies the DLC resolver
        /// from which the extraction interface is obtained.
        /// </summary>
        private IWorkingContext WorkingContext { get; set; }

        /// <summary>
        /// Factory for both the ident info and the per-call patch-call-info helper used by
        /// IsCallInfoParamUpdateRequired.
        /// </summary>
        private IBlockLogicExtractionInterface BlockLogicExtractionInterface { get; set; }

        /// <summary>
        /// Asked by OperandCanBeDirectlyWatchedInBlockStatus for the top section of interface
        /// accesses. The constructor guarantees it is not null.
        /// </summary>
        private IIdentInfo IdentInfo { get; set; }

        #endregion

        #region Constructors

        public DebugInformationCreatorSTLClassicV12_0(ICompileUnit compileUnit)
        {
            if (compileUnit == null)
            {
                throw new ArgumentNullException(nameof(compileUnit));
            }

            m_CompileUnit = compileUnit;

            // The working context is located through the compile unit's Parent, not through the
            // unit itself. A missing context becomes a DebugInformationException here, so the
            // operations never need to test for it.
            WorkingContext = IEPCLExtensions.DlcLocater(compileUnit.Parent).WorkingContext;
            if (WorkingContext == null)
            {
                throw new DebugInformationException("missing 'IWorkingContext");
            }

            BlockLogicExtractionInterface = WorkingContext.DlcResolver.Get<IBlockLogicExtractionInterface>();

            // The ident info is created once per instance and reused for every statement and every
            // call parameter.
            IdentInfo = BlockLogicExtractionInterface.CreateIdentInfo();
            if (IdentInfo == null)
            {
                throw new DebugInformationException("missing 'IIdentInfo");
            }
        }

        #endregion

        #region operations

        /// <summary>
        /// Maps a statement UID to its single merged element. It is filled by
        /// ConvertDebugInformationObjects and then enriched in place by the per-statement helpers;
        /// AddCallPathtriggerInformationForFBCalls can add extra entries keyed by operand UIDs.
        /// Because Dictionary.Add is used, a second insert for the same UID throws
        /// ArgumentException.
        /// </summary>
        private Dictionary<int, DebugInformationSTLClassicV12_0> m_DIElements;

        /// <summary>
        /// Returns true with diElements left null whenever diItems or statementArray is null or
        /// empty, so callers must test diElements even on success. mc7Buffer is only read when a
        /// call is the last non-NOP statement, to give the copy-out SAC for the call's output
        /// actuals.
        /// </summary>
        public bool CreateDebugInformationSTLClassic(
            IStatementDIItem[] diItems,
            List<IBaseStatement> statementArray,
            byte[] mc7Buffer,
            out DebugInformationSTLClassicV12_0[] diElements)
        {
            // The dictionary is reset before the early returns, so nothing from a previous call is
            // visible to the helpers or to the next caller.
            m_DIElements = new Dictionary<int, DebugInformationSTLClassicV12_0>();
            diElements = null;

            if (diItems == null)
            {
                return true; // nothing to do
            }

            if (diItems.Length == 0)
            {
                return true; // nothing to do
            }

            if (statementArray == null)
            {
                return true; // nothing to do
            }

            if (statementArray.Count == 0)
            {
                return true; // nothing to do
            }

            bool returnValue = true;

            //
            // collect debug informations in structures
            //
            if (!ConvertDebugInformationObjects(diItems))
            {
                returnValue = false;
            }

            //
            // Iterate through all statements
            //
            var statements = statementArray.ToArray();
            // Statements are handled strictly in list order, and statementIndex is recorded as the
            // generation number in the recalc info. The original list is still passed to
            // UpdateCallInfo, which locates the call in it by IndexOf.
            for (int statementIndex = 0; statementIndex < statements.Length; statementIndex++)
            {
                // Every entry is expected to be an IAwlStatement; any other IBaseStatement makes
                // this cast throw InvalidCastException.
                IAwlStatement stmt = (IAwlStatement)statements[statementIndex];
                if (stmt.CallInfo != null && stmt.CallInfo.IsSpecialCallInfo == false)
                {
                    // Calls marked as special call info get no parameter debug information at all.
                    UpdateCallInfo(stmt, diItems, mc7Buffer, statementArray);
                }

                // The order of these steps matters. The operand ref id, breakpoint, single-step
                // and last-statement steps read the status or jump look-at point before
                // PatchJumpStatementInformation re-keys a jump point to also carry the status key.
                AddOperandRefIdIfThereIsOnlyOneOperand(stmt);
                CreateBreakPointInformation(stmt);
                CreateSingleStepBreakPointInformation(stmt);
                CreateLastStatementInformation(stmt);
                PatchJumpStatementInformation(stmt);
                CreateRecalcInfo(statementIndex, stmt);
                // This runs last, so the trigger element it may add for the second operand is not
                // passed through the other steps for this statement.
                AddCallPathtriggerInformationForFBCalls(stmt);
            }

            // Elements whose UID matches no statement are still returned, unchanged apart from
            // their conversion. The array carries no order guarantee, because Dictionary
            // enumeration order is unspecified.
            diElements = m_DIElements.Values.ToArray();
            return returnValue;
        }

        /// <summary>
        /// Gets or creates the recalculate look-at point on the element and fills its recalc info.
        /// The statement's position in the list becomes CompilerGenerationNumber, together with the
        /// operator and the converted statement condition. The label flag is OR-ed in, so flags
        /// already on the recalc info are kept.
        /// </summary>
        public static void CreateRecalcInfo(
            DebugInformationSTLClassicV12_0 dIElement,
            int statementIndex,
            IAwlStatement awlStatement)
        {
            DebugInformationSTLClassicV12_0.RecalcInfo recalcInfo =
                dIElement.GetOrCreateLookAtPointRecalculate().GetOrCreateRecalcInfo();

            recalcInfo.CompilerGenerationNumber = statementIndex;
            recalcInfo.Operator = awlStatement.Operation;
            if (awlStatement.Label != null && awlStatement.Label.Operand != null)
            {
                // A label object alone is not enough; the flag is only set when the label also
                // carries an operand.
                recalcInfo.RecalcFlag |= DebugInformationSTLClassicV12_0.StlRecalcFlag.HasUserLabel;
            }

            recalcInfo.StatementCondition =
                new StatementConditionConverterV12_0().
                ConvertFromConditionStatementCondition(awlStatement.StatementCondition);
        }

        /// <summary>
        /// Only statements whose Operation is FC take part, and both of their first two operand
        /// slots must be non-null. If the element found under the first operand's UId has a
        /// CallPathTrigger point, a new element keyed by the second operand's UId receives a
        /// CallPathTrigger point with the same SAC. For example, if operand 0 has UId 10 with
        /// trigger SAC 40 and operand 1 has UId 11, a new element 11 is added with trigger SAC 40.
        /// </summary>
        private void AddCallPathtriggerInformationForFBCalls(IAwlStatement awlStatement)
        {
            /*
             * In case of calling an FB the UID of the check statement (first operand) and the call statement (
             * second operand) must be synchronized. This statements are marked with the Look At point
             * CallPathTrigger.
             */
            if (awlStatement.Operation == AwlOperator.FC &&
                awlStatement.Operands[0] != null &&
                awlStatement.Operands[1] != null)
            {
                DebugInformationSTLClassicV12_0.LookAtKeyBase lookAtKeyCallPath =
                    new DebugInformationSTLClassicV12_0.LookAtKeyBase(
                        DebugInformationSTLClassicV12_0.LookAtKeyEnum.CallPathTrigger);
                // The element is looked up by the operand's UId, not by the statement's UId. A
                // missing element short-circuits the null-conditional check below to null.
                DebugInformationSTLClassicV12_0 dIElement = GetElementDI(awlStatement.Operands[0].UId);
                if (dIElement?.LookAtPoints[lookAtKeyCallPath] != null)
                {
                    DebugInformationSTLClassicV12_0 fcdIElement = new DebugInformationSTLClassicV12_0(
                        awlStatement.Operands[1].UId);
                    fcdIElement.GetOrCreateLookAtPoint(lookAtKeyCallPath);
                    fcdIElement.LookAtPoints[lookAtKeyCallPath].SAC = dIElement.LookAtPoints[lookAtKeyCallPath].SAC;
                    // This throws ArgumentException if an element for the second operand's UId
                    // already exists, for example one created from a debug item with that UID.
                    m_DIElements.Add(awlStatement.Operands[1].UId, fcdIElement);
                }
            }
        }

        /// <summary>
        /// Fix CallInfo.
        /// </summary>
        private static uint? GetSACForOutputActuals(
            IAwlStatement callStatement, 
            IStatementDIItem[] diItems,
            byte[] mc7Buffer,
            List<IBaseStatement> statementArray)
        {
            // The result stays null when the call is not found in the list, or when the next real
            // statement has only jump-flagged debug items or none at all. Callers then skip the
            // InOut, Static and Return copy-out branches.
            uint? result = null; // NULL if not needed at all

            if (callStatement != null &&
                statementArray != null)
            {
                // find next statement after FC that is different from NOP
                IAwlStatement nextStatement = null;
                // IndexOf uses the list's equality, so the call statement must be the same object
                // (or an equal one) as the entry in statementArray.
                int indexCallStatement = statementArray.IndexOf(callStatement);
                if (indexCallStatement >= 0)
                {
                    // The search starts one past the call and skips NOP and NONE entries. For the
                    // list [call, NOP, L x], nextStatement becomes L x at offset 2.
                    for (int indexNextStatement = 1;
                        indexCallStatement + indexNextStatement < statementArray.Count;
                        indexNextStatement++)
                    {
                        var curStatement = statementArray[indexCallStatement + indexNextStatement] as IAwlStatement;
                        if (curStatement.Operation != AwlOperator.NOP &&
                            curStatement.Operation != AwlOperator.NONE)
                        {
                            nextStatement = curStatement;
                            break;
                        }
                    }

                    // try to find debug information for "nextStatement"
                    if (diItems != null &&
                        nextStatement != null)
                    {
                        // Several items may share the next statement's UID. The first one carrying
                        // none of the five jump flags supplies the SAC. For example, with a
                        // Jump-flagged item with SAC 60 followed by a plain item with SAC 64, the
                        // result is 64.
                        foreach (IStatementDIItem curDiItem in diItems)
                        {
                            if (curDiItem.UID == nextStatement.UId)
                            {
                                bool jump = (curDiItem.LookAt & ELookAt.Jump) != 0;
                                bool unconditionalJump = (curDiItem.LookAt & ELookAt.UnconditionalJump) != 0;
                                bool conditionalJump = (curDiItem.LookAt & ELookAt.ConditionalJump) != 0;
                                bool absoluteJump = (curDiItem.LookAt & ELookAt.AbsoluteJump) != 0;
                                bool relativeJump = (curDiItem.LookAt & ELookAt.RelativeJump) != 0;

                                if (jump == false &&
                                    unconditionalJump == false &&
                                    conditionalJump == false &&
                                    absoluteJump == false &&
                                    relativeJump == false)
                                {
                                    result = curDiItem.SAC;
                                    break;
                                }
                            }
                        }
                    }

                    // FC is the last statement --> jmp to mc7 buffer end
                    if (nextStatement == null &&
                        mc7Buffer != null &&
                        mc7Buffer.Length != 0)
                    {
                        // With no real statement after the call, the copy-out point is the end of
                        // the MC7 code. A 120-byte buffer gives SAC 120, while an empty or null
                        // buffer leaves the result null.
                        result = (uint)mc7Buffer.Length;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns null instead of throwing when the UID has no element, and every caller tests for
        /// that.
        /// </summary>
        private DebugInformationSTLClassicV12_0 GetElementDI(int uid)
        {
            DebugInformationSTLClassicV12_0 diElement;
            if (m_DIElements.TryGetValue(uid, out diElement) == false)
            {
                diElement = null;
            }
            return diElement;
        }

        /// <summary>
        /// The element's own UId is the key. A duplicate makes Dictionary.Add throw, which is why
        /// ConvertDebugInformationObjects checks with GetElementDI first.
        /// </summary>
        private void AddElementDI(DebugInformationSTLClassicV12_0 diElement)
        {
            m_DIElements.Add(diElement.UId, diElement);
        }

        /// <summary>
        /// Copies the reference id of the first operand into the element's status point, but only
        /// when a single operand is present. Nothing happens without an element or status point, so
        /// statements without debug items are left alone.
        /// </summary>
        private void AddOperandRefIdIfThereIsOnlyOneOperand(IAwlStatement awlStatement)
        {
            if (awlStatement == null)
            {
                return;
            }

            //  Check that there is exactly one operand (with a reference id).
            //
            if (awlStatement.Operands == null ||
                awlStatement.Operands.Length == 0 ||
                awlStatement.Operands[0] == null ||
                awlStatement.Operands[0].Operand == null)
            {
                return;
            }

            // A second slot that is null or has no Operand does not count, so [A, null] still gets
            // A's ref id while [A, B] gets none.
            if (awlStatement.Operands.Length == 2 &&
                awlStatement.Operands[1] != null &&
                awlStatement.Operands[1].Operand != null)
            {
                return;
            }

            DebugInformationSTLClassicV12_0 diElement = GetElementDI(awlStatement.UId);
            if (diElement == null)
            {
                return;
            }

            DebugInformationSTLClassicV12_0.LookAtPoint lookAtPointStatus = diElement.GetLookAtPointStatus();
            if (lookAtPointStatus == null)
            {
                return;
            }

            lookAtPointStatus.RefId = awlStatement.Operands[0].Operand.RefId;
        }

        /// <summary>
        /// For FC, FB and JNB, an existing single-step-into point is switched to AfterExecution;
        /// this step never creates one for them. For the listed jump operators, a combined
        /// single-step into/over point is built from the jump point's SAC. BEU, NOP, NONE and every
        /// other operator are left unchanged.
        /// </summary>
        private void CreateSingleStepBreakPointInformation(IAwlStatement awlStatement)
        {
            if (awlStatement == null)
            {
                return;
            }

            switch (awlStatement.Operation)
            {
                case AwlOperator.FC:
                case AwlOperator.FB:
                case AwlOperator.JNB:
                    {
                        DebugInformationSTLClassicV12_0 diElement = GetElementDI(awlStatement.UId);
                        if (diElement != null)
                        {
                            DebugInformationSTLClassicV12_0.LookAtPoint lookAtPointSingleStepIntoBreakPoint =
                                diElement.GetLookAtPointSingleStepIntoBreakPoint();

                            if (lookAtPointSingleStepIntoBreakPoint != null)
                            {
                                lookAtPointSingleStepIntoBreakPoint.BreakPointLocation =
                                    DebugInformationSTLClassicV12_0.BreakPointLocation.AfterExecution;
                            }
                        }
                    }

                    break;

                case AwlOperator.BEU:
                    break;

                case AwlOperator.LOOP:
                case AwlOperator.JC:
                case AwlOperator.JCN:
                case AwlOperator.JCB:
                case AwlOperator.JNBI:
                case AwlOperator.JO:
                case AwlOperator.JOS:
                case AwlOperator.JZ:
                case AwlOperator.JN:
                case AwlOperator.JP:
                case AwlOperator.JM:
                case AwlOperator.JPZ:
                case AwlOperator.JMZ:
                case AwlOperator.JL:
                case AwlOperator.JU:
                case AwlOperator.JH:
                case AwlOperator.JPG:
                case AwlOperator.JUO:
                    // AfterExecution is used here, whereas CreateBreakPointInformation uses
                    // BeforeExecution for the same jumps. The single-step point therefore stops
                    // after the jump has been taken and the ordinary breakpoint stops before it.
                    CreateSingleStepIntoAndOverBreakPointFromJumpSAC(
                        awlStatement.UId,
                        DebugInformationSTLClassicV12_0.BreakPointLocation.AfterExecution);
                    break;

                case AwlOperator.NONE:
                case AwlOperator.NOP:
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Does nothing when the element or its jump point is missing. A null result from
        /// GetOrCreateLookAtPoint is treated as an internal error and thrown.
        /// </summary>
        private void CreateSingleStepIntoAndOverBreakPointFromJumpSAC(
            int statementUId,
            DebugInformationSTLClassicV12_0.BreakPointLocation breakPointLocation)
        {
            DebugInformationSTLClassicV12_0 dIElement = GetElementDI(statementUId);
            if (dIElement == null)
            {
                return;
            }

            DebugInformationSTLClassicV12_0.LookAtPoint lookAtPointJump = dIElement.GetLookAtPointJump();
            if (lookAtPointJump == null)
            {
                return;
            }

            // One look-at point is requested under both the step-into and step-over keys, so both
            // lookups share the SAC and location set below.
            DebugInformationSTLClassicV12_0.LookAtPoint lookAtPointSingleStep = dIElement.GetOrCreateLookAtPoint(
                dIElement.GetLookAtKeySingleStepIntoBreakPoint(),
                dIElement.GetLookAtKeySingleStepOverBreakPoint());

            if (lookAtPointSingleStep == null)
            {
                throw new DebugInformationException("GetOrCreateLookAtPointSingleStepBreakPoint did not work");
            }

            lookAtPointSingleStep.SAC = lookAtPointJump.SAC;
            lookAtPointSingleStep.BreakPointLocation = breakPointLocation;
        }

        /// <summary>
        /// Mirrors CreateBreakPointFromStatusSAC, but takes the SAC from the jump look-at point. It
        /// is used for jump operators, whose position is described by the jump point.
        /// </summary>
        private void CreateBreakPointFromJumpSAC(
            int statementUId,
            DebugInformationSTLClassicV12_0.BreakPointLocation breakPointLocation)
        {
            DebugInformationSTLClassicV12_0 dIElement = GetElementDI(statementUId);
            if (dIElement == null)
            {
                return;
            }

            DebugInformationSTLClassicV12_0.LookAtPoint lookAtPointJump = dIElement.GetLookAtPointJump();
            if (lookAtPointJump == null)
            {
                return;
            }

            DebugInformationSTLClassicV12_0.LookAtPoint lookAtPointBreakPoint = dIElement.GetOrCreateLookAtPointBreakPoint();
            if (lookAtPointBreakPoint == null)
            {
                throw new DebugInformationException("GetOrCreateLookAtPointBreakPoint did not work");
            }

            lookAtPointBreakPoint.SAC = lookAtPointJump.SAC;
            lookAtPointBreakPoint.BreakPointLocation = breakPointLocation;
        }

        /// <summary>
        /// A breakpoint point that already exists is kept. Only an UnknownOrNotSet location is
        /// replaced by BeforeExecution, and the method stops there. Otherwise a new breakpoint is
        /// derived from the jump SAC for jumps, or from the status SAC for everything else.
        /// </summary>
        private void CreateBreakPointInformation(IAwlStatement awlStatement)
        {
            if (awlStatement == null)
            {
                return;
            }

            DebugInformationSTLClassicV12_0 dIElement = GetElementDI(awlStatement.UId);
            if (dIElement != null)
            {
                DebugInformationSTLClassicV12_0.LookAtPoint lookAtPointBreakPoint =
                    dIElement.GetLookAtPointBreakPoint();
                if (lookAtPointBreakPoint != null)
                {
                    if (lookAtPointBreakPoint.BreakPointLocation ==
                        DebugInformationSTLClassicV12_0.BreakPointLocation.UnknownOrNotSet)
                    {
                        lookAtPointBreakPoint.BreakPointLocation =
                            DebugInformationSTLClassicV12_0.BreakPointLocation.BeforeExecution;
                    }

                    return;
                }
            }

            // This switch is reached only when the element is missing or has no breakpoint point
            // yet.
            switch (awlStatement.Operation)
            {
                // For FC, FB and JNB, no breakpoint is derived from another look-at point. When
                // the element exists, the method returns without taking the status-SAC default
                // below.
                case AwlOperator.FC:
                case AwlOperator.FB:
                case AwlOperator.JNB:
                    {
                        DebugInformationSTLClassicV12_0 diElement = GetElementDI(awlStatement.UId);
                        if (diElement != null)
                        {
                            DebugInformationSTLClassicV12_0.LookAtPoint lookAtPointBreakPoint =
                                diElement.GetLookAtPointBreakPoint();
                            if (lookAtPointBreakPoint != null)
                            {
                                lookAtPointBreakPoint.BreakPointLocation =
                                    DebugInformationSTLClassicV12_0.BreakPointLocation.BeforeExecution;
                            }

                            return;
                        }
                    }
                    break;

                case AwlOperator.LOOP:
                case AwlOperator.JC:
                case AwlOperator.JCN:
                case AwlOperator.JCB:
                case AwlOperator.JNBI:
                case AwlOperator.JO:
                case AwlOperator.JOS:
                case AwlOperator.JZ:
                case AwlOperator.JN:
                case AwlOperator.JP:
                case AwlOperator.JM:
                case AwlOperator.JPZ:
                case AwlOperator.JMZ:
                case AwlOperator.JL:
                case AwlOperator.JU:
                case AwlOperator.JH:
                case AwlOperator.JPG:
                case AwlOperator.JUO:
                    CreateBreakPointFromJumpSAC(
                        awlStatement.UId,
                        DebugInformationSTLClassicV12_0.BreakPointLocation.BeforeExecution);
                    break;

                default:
                    // Non-jump statements, including calls with no element, fall back to the
                    // status SAC. When the element is missing this also does nothing.
                    CreateBreakPointFromStatusSAC(
                        awlStatement.UId,
                        DebugInformationSTLClassicV12_0.BreakPointLocation.BeforeExecution);
                    break;
            }
        }

        /// <summary>
        /// Does nothing without an element or a status point; a failed get-or-create throws. The
        /// breakpoint's SAC is copied from the status point, so both address the same code
        /// position.
        /// </summary>
        private void CreateBreakPointFromStatusSAC(
            int statementUId,
            DebugInformationSTLClassicV12_0.BreakPointLocation breakPointLocation)
        {
            DebugInformationSTLClassicV12_0 dIElement = GetElementDI(statementUId);
            if (dIElement == null)
            {
                return;
            }

            DebugInformationSTLClassicV12_0.LookAtPoint lookAtPointStatus = dIElement.GetLookAtPointStatus();
            if (lookAtPointStatus == null)
            {
                return;
            }

            DebugInformationSTLClassicV12_0.LookAtPoint lookAtPointBreakPoint = dIElement.GetOrCreateLookAtPointBreakPoint();
            if (lookAtPointBreakPoint == null)
            {
                throw new DebugInformationException("GetOrCreateLookAtPointBreakPoint did not work");
            }

            lookAtPointBreakPoint.SAC = lookAtPointStatus.SAC;
            lookAtPointBreakPoint.BreakPointLocation = breakPointLocation;
        }

        /// <summary>
        /// The last-statement point takes its SAC from the jump point for jump and loop operators,
        /// and from the status point for all others. The source point must exist and have SAC &gt;=
        /// 0, and the last-statement point is only created when a value is copied.
        /// </summary>
        private void CreateLastStatementInformation(IAwlStatement awlStatement)
        {
            if (awlStatement == null)
            {
                return;
            }

            switch (awlStatement.Operation)
            {
                case AwlOperator.JU:
                case AwlOperator.JC:
                case AwlOperator.JCN:
                case AwlOperator.JCB:
                case AwlOperator.JNB:
                case AwlOperator.JBI:
                case AwlOperator.JNBI:
                case AwlOperator.JO:
                case AwlOperator.JOS:
                case AwlOperator.JZ:
                case AwlOperator.JN:
                case AwlOperator.JP:
                case AwlOperator.JM:
                case AwlOperator.JPZ:
                case AwlOperator.JMZ:
                case AwlOperator.JAZ:
                case AwlOperator.JUO:
                case AwlOperator.LOOP:
                case AwlOperator.JL:
                case AwlOperator.JH:
                case AwlOperator.JPG:
                    {
                        DebugInformationSTLClassicV12_0 dIElement = GetElementDI(awlStatement.UId);
                        if (dIElement != null)
                        {
                            DebugInformationSTLClassicV12_0.LookAtPoint lookAtPoint = dIElement.GetLookAtPointJump();
                            if (lookAtPoint != null)
                            {
                                if (lookAtPoint.SAC >= 0)
                                {
                                    dIElement.GetOrCreateLookAtPointLastStatement().SAC = lookAtPoint.SAC;
                                }
                            }
                        }
                    }

                    break;

                default:
                    {
                        DebugInformationSTLClassicV12_0 dIElement = GetElementDI(awlStatement.UId);
                        if (dIElement != null)
                        {
                            DebugInformationSTLClassicV12_0.LookAtPoint lookAtPointStatus = dIElement.GetLookAtPointStatus();
                            if (lookAtPointStatus != null)
                            {
                                if (lookAtPointStatus.SAC >= 0)
                                {
                                    dIElement.GetOrCreateLookAtPointLastStatement().SAC = lookAtPointStatus.SAC;
                                }
                            }
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Applies to the listed jump and LOOP operators. The jump point is removed from the
        /// collection, its keys are replaced by the jump key and the status key, and it is added
        /// back. Removing it before the Keys change and adding it afterwards lets the collection
        /// index it under the new pair.
        /// </summary>
        private void PatchJumpStatementInformation(IAwlStatement awlStatement)
        {
            if (awlStatement == null)
            {
                return;
            }

            switch (awlStatement.Operation)
            {
                case AwlOperator.LOOP:
                case AwlOperator.JU:
                case AwlOperator.JC:
                case AwlOperator.JCN:
                case AwlOperator.JCB:
                case AwlOperator.JNBI:
                case AwlOperator.JBI:
                case AwlOperator.JO:
                case AwlOperator.JOS:
                case AwlOperator.JZ:
                case AwlOperator.JN:
                case AwlOperator.JP:
                case AwlOperator.JM:
                case AwlOperator.JPZ:
                case AwlOperator.JMZ:
                case AwlOperator.JNZ:
                case AwlOperator.JAZ:
                case AwlOperator.JUO:
                    //
                    //  In the old binary version there was no status source address for jump instructions.
                    //  We need to remove the status lookat-point of the jump statement and overwrite the debug
                    //  information entry of the jump lookat-point.
                    //
                    {
                        DebugInformationSTLClassicV12_0 dIElement = GetElementDI(awlStatement.UId);
                        if (dIElement != null)
                        {
                            DebugInformationSTLClassicV12_0.LookAtPoint lookAtPoint = dIElement.GetLookAtPointJump();
                            if (lookAtPoint != null)
                            {
                                dIElement.LookAtPoints.Delete(lookAtPoint);
                                lookAtPoint.Keys.Clear();
                                lookAtPoint.Keys.Add(dIElement.GetLookAtKeyJump());
                                lookAtPoint.Keys.Add(dIElement.GetLookAtKeyStatus());
                                dIElement.LookAtPoints.Add(lookAtPoint);
                            }
                        }
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Creates one element per debug item and keeps the first element seen for each UID.
        /// Look-at points from later items with the same UID are moved onto that first element. For
        /// example, items with UID 7 carrying Status and then Jump produce one element holding
        /// both. A second Status for UID 7 throws DebugInformationException.
        /// </summary>
        private bool ConvertDebugInformationObjects(IStatementDIItem[] diItems)
        {
            bool returnValue = true;

            if (diItems != null &&
                diItems.Length != 0)
            {
                foreach (IStatementDIItem curItem in diItems)
                {
                    DebugInformationSTLClassicV12_0 curDiElement =
                        new DebugInformationSTLClassicV12_0(
                            curItem.UID,
                            curItem);

                    DebugInformationSTLClassicV12_0 refDiElement = GetElementDI(curItem.UID);
                    if (refDiElement == null)
                    {
                        AddElementDI(curDiElement);
                    }
                    else
                    {
                        // Points of the new element are checked and added one by one. If a later
                        // point clashes, the earlier points of the same item have already been
                        // added when the exception is thrown.
                        foreach (DebugInformationSTLClassicV12_0.LookAtPoint curLookAtPoint in
                            curDiElement.LookAtPoints.Values)
                        {
                            foreach (DebugInformationSTLClassicV12_0.LookAtKeyBase curLookAtKeyBase in
                                     curLookAtPoint.Keys)
                            {
                                if (refDiElement.LookAtPoints.ContainsKey(curLookAtKeyBase))
                                {
                                    throw new DebugInformationException(
                                        "A look at point with the key " + curLookAtKeyBase.GetString(false) +
                                        " already exists.");
                                }
                            }

                            refDiElement.LookAtPoints.Add(curLookAtPoint);
                        }
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Does nothing for a null statement, a missing CallInfo or a special call info. The
        /// copy-out SAC is computed even when the element is missing. If the parameter list was
        /// patched for the call, the status point's ParamDI is reordered back first, and then each
        /// parameter entry is filled from the actual and formal parameters.
        /// </summary>
        private void UpdateCallInfo(
            IAwlStatement awlStatementCall,
            IStatementDIItem[] diItems,
            byte[] mc7Buffer,
            List<IBaseStatement> statementArray)
        {
            if (awlStatementCall != null &&
                awlStatementCall.CallInfo != null &&
                awlStatementCall.CallInfo.IsSpecialCallInfo == false)
            {
                DebugInformationSTLClassicV12_0 diElement = GetElementDI(awlStatementCall.UId);
                // This value is only consumed by the InOut, Static and Return branches. Output
                // parameters reuse the last copy address already present instead.
                uint? sacForOutputActuals = GetSACForOutputActuals(
                    awlStatementCall,
                    diItems,
                    mc7Buffer,
                    statementArray);

                if (diElement != null)
                {
                    //
                    // If some parameters must be copied in or out, need to create virtual LibParamInfo array
                    // or virtual block parameter list, in which these parameters are added, whereby the list
                    // index of the parameters will not change.
                    // That is required for the correct generation of the debug information.
                    //
                    // In reverse way the original LibParamInfo array or parameter list must be restored from
                    // the virtual for runtime information to save the information about copy in or out parameter.
                    //
                    ILibraryParameterInfo[] libParamInfo;
                    IList<IBlockParameterInfo> blockParamInfo;
                    if (IsCallInfoParamUpdateRequired(
                        awlStatementCall.CallInfo,
                        out libParamInfo,
                        out blockParamInfo))
                    {
                        // Reordering has to happen before the loop, because the loop pairs
                        // ParamDI[i] with CallInfo parameter i + 1.
                        UndoCallInfoPatchForDebugInfo(
                            diElement,
                            libParamInfo,
                            blockParamInfo);
                    }

                    //
                    // Now we create the debug informations
                    //
                    DebugInformationSTLClassicV12_0.LookAtPoint lookatPoint = diElement.LookAtPoints.Get(diElement.GetLookAtKeyStatus());
                    // Only the status look-at point carries call parameter data; without it the
                    // call gets no parameter debug information.
                    if (lookatPoint != null)
                    {
                        // The loop is bounded by both counts. With ParaNum 3 and a ParamDI of
                        // length 2, only indices 0 and 1 are handled, which map to CallInfo
                        // parameters 1 and 2.
                        for (int curIndex = 0;
                            curIndex < awlStatementCall.CallInfo.ParaNum &&
                            curIndex < lookatPoint.ParamDI.Length;
                            curIndex++)
                        {
                            // CallInfo parameters are 1-based, while ParamDI is 0-based; this is
                            // why every CallInfo access uses curIndex + 1.
                            IReference actualParam = awlStatementCall.CallInfo.GetActPara(curIndex + 1);
                            Section formalSection = awlStatementCall.CallInfo.GetFormalSection(curIndex + 1);
                            ISplSwType formalETSType = awlStatementCall.CallInfo.GetFormalSWType(curIndex + 1);

                            // DEFAULT: param has been not initialized by the runtime yet
                            if (lookatPoint.ParamDI[curIndex] == null)
                            {
                                // Slots left null, including those emptied by the reordering, get
                                // a fresh entry carrying the 1-based parameter number.
                                lookatPoint.ParamDI[curIndex] = new DebugInformationCallParameterClassicV12_0((uint)(curIndex + 1));
                            }

                            DebugInformationCallParameterClassicV12_0 callParamDI = lookatPoint.ParamDI[curIndex];

                            if (actualParam != null && callParamDI != null)
                            {
                                TypeClass csType =
                                    (callParamDI.GetOperandType() == (TypeClass)0xff)
                                    ? awlStatementCall.CallInfo.GetFormalSWType(curIndex + 1).TypeClass
                                    : TypeClass.Undef;

                                IIdent iIdent = actualParam.Operand;

                                // Identifiers that are not IOperand get 0xff cast to TypeClass.
                                // That value matches none of the named type checks below, so such
                                // parameters reach the ITypeOperand or later branches.
                                TypeClass actParIeCsType = (iIdent is IOperand)
                                    ? ((IOperand)iIdent).Type.TypeClass
                                    : (TypeClass)0xff;

                                // Void, Any, String, WString and Timer actuals all lose their copy
                                // and reference addresses and are marked Undef.
                                if (actParIeCsType == TypeClass.Void ||
                                    actParIeCsType == TypeClass.Any) // already tested and OK
                                {
                                    callParamDI.CopyAddress = null;
                                    callParamDI.ParamRefAddress = null;
                                    callParamDI.Type = DebugInformationOperandTypeV12_0.Undef;
                                }
                                else if (actParIeCsType == TypeClass.String || actParIeCsType == TypeClass.WString) // already tested and OK
                                {
                                    callParamDI.CopyAddress = null;
                                    callParamDI.ParamRefAddress = null;
                                    callParamDI.Type = DebugInformationOperandTypeV12_0.Undef;
                                }
                                else if (actParIeCsType == TypeClass.Timer) // already tested and OK
                                {
                                    callParamDI.CopyAddress = null;
                                    callParamDI.ParamRefAddress = null;
                                    callParamDI.Type = DebugInformationOperandTypeV12_0.Undef;
                                }
                                else if (actParIeCsType == TypeClass.Pointer &&
                                         (callParamDI.Type == DebugInformationOperandTypeV12_0.Pointer ||
                                          callParamDI.Type == DebugInformationOperandTypeV12_0.Any ||
                                          formalETSType.TypeClass == TypeClass.Pointer)) // already tested and OK 
                                {
                                    // For a pointer actual passed as Output, a watchable operand
                                    // keeps only the last existing copy address, re-targeted to
                                    // the operand value. For example, a copy-address array of
                                    // length 3 becomes a one-element array built from entry 2.
                                    if (formalSection == Section.Output &&
                                        callParamDI.CopyAddress != null &&
                                        callParamDI.CopyAddress.Length != 0 &&
                                        OperandCanBeDirectlyWatchedInBlockStatus(iIdent))
                                    {
                                        callParamDI.ParamRefAddress = new CallParameterClassicRefAddressV12_0(iIdent.RefId);
                                        callParamDI.CopyAddress = new[]
                                        {
                                            new CallParameterClassicCopyInOutAddressV12_0(
                                                callParamDI.CopyAddress[
                                                    callParamDI.CopyAddress.Length - 1])
                                        };
                                        callParamDI.CopyAddress[0].LookAt =
                                            DebugInformationSTLClassicV12_0StatusTarget.OperandValue;
                                        callParamDI.SetOperandType(actParIeCsType);
                                        FillParamRefAddressFromOperand(callParamDI.ParamRefAddress, iIdent);
                                    }
                                    else if ((formalSection == Section.InOut ||
                                              formalSection == Section.Static) &&
                                             sacForOutputActuals != null &&
                                             callParamDI.CopyAddress != null &&
                                             callParamDI.CopyAddress.Length != 0 &&
                                             OperandCanBeDirectlyWatchedInBlockStatus(iIdent))
                                    {
                                        // InOut and Static pointer actuals get a new, empty copy
                                        // address whose CopyOutSAC is the position of the first
                                        // real statement after the call. This branch is skipped
                                        // when that SAC is null.
                                        callParamDI.ParamRefAddress =
                                            new CallParameterClassicRefAddressV12_0(iIdent.RefId);
                                        callParamDI.CopyAddress = new[]
                                        {
                                            new CallParameterClassicCopyInOutAddressV12_0()
                                        };
                                        callParamDI.CopyAddress[0].CopyOutSAC = (int)sacForOutputActuals;
                                        callParamDI.CopyAddress[0].LookAt =
                                            DebugInformationSTLClassicV12_0StatusTarget.OperandValue;
                                        callParamDI.SetOperandType(actParIeCsType);
                                        FillParamRefAddressFromOperand(callParamDI.ParamRefAddress, iIdent);
                                    }
                                    else if (formalSection == Section.Return &&
                                             sacForOutputActuals != null &&
                                             callParamDI.CopyAddress != null &&
                                             callParamDI.CopyAddress.Length != 0 &&
                                             OperandCanBeDirectlyWatchedInBlockStatus(iIdent))
                                    {
                                        callParamDI.ParamRefAddress =
                                            new CallParameterClassicRefAddressV12_0(iIdent.RefId);
                                        // Return values combine both rules: the last existing copy
                                        // address is kept and its CopyOutSAC is set to the
                                        // position after the call.
                                        callParamDI.CopyAddress = new[]
                                        {
                                            new CallParameterClassicCopyInOutAddressV12_0(
                                                callParamDI.CopyAddress[
                                                    callParamDI.CopyAddress.Length - 1])
                                        };
                                        callParamDI.CopyAddress[0].CopyOutSAC = (int)sacForOutputActuals;
                                        callParamDI.CopyAddress[0].LookAt =
                                            DebugInformationSTLClassicV12_0StatusTarget.OperandValue;
                                        callParamDI.SetOperandType(actParIeCsType);
                                        FillParamRefAddressFromOperand(callParamDI.ParamRefAddress, iIdent);
                                    }
                                    else
                                    {
                                        // When none of the section rules fit, for example a
                                        // non-watchable operand or a missing copy address, the
                                        // pointer parameter is reset to Undef with no addresses.
                                        callParamDI.CopyAddress = null;
                                        callParamDI.ParamRefAddress = null;
                                        callParamDI.Type = DebugInformationOperandTypeV12_0.Undef;
                                    }
                                }
                                else if ((((callParamDI.Type == DebugInformationOperandTypeV12_0.Any ||
                                            callParamDI.Type == DebugInformationOperandTypeV12_0.Pointer) &&
                                           actParIeCsType != TypeClass.Struct &&
                                           actParIeCsType != TypeClass.Array &&
                                           actParIeCsType != TypeClass.Variable) ||
                                          (callParamDI.Type == DebugInformationOperandTypeV12_0.Undef &&
                                           actParIeCsType == TypeClass.Vari)) &&
                                         OperandCanBeDirectlyWatchedInBlockStatus(iIdent))
                                {
                                    // Same three section rules as the pointer branch, but the
                                    // reference address also records the operand's width. If no
                                    // section rule matches, the entry is left as it was.
                                    if (formalSection == Section.Output &&
                                        callParamDI.CopyAddress != null &&
                                        callParamDI.CopyAddress.Length != 0)
                                    {
                                        callParamDI.ParamRefAddress =
                                            new CallParameterClassicRefAddressV12_0(iIdent.RefId);
                                        // The cast to IOperand assumes the identifier is an
                                        // operand, as the type test for this branch implies.
                                        callParamDI.ParamRefAddress.Width = ((IOperand)iIdent).Width;
                                        callParamDI.SetOperandType(actParIeCsType);
                                        callParamDI.CopyAddress =
                                            new[]
                                            {
                                                new CallParameterClassicCopyInOutAddressV12_0(
                                                    callParamDI.CopyAddress[
                                                        callParamDI.CopyAddress.Length - 1])
                                            };
                                        callParamDI.CopyAddress[0].LookAt =
                                            DebugInformationSTLClassicV12_0StatusTarget.OperandValue;
                                        FillParamRefAddressFromOperand(callParamDI.ParamRefAddress, iIdent);
                                    }
                                    else if ((formalSection == Section.InOut ||
                                              formalSection == Section.Static) &&
                                             sacForOutputActuals != null &&
                                             callParamDI.CopyAddress != null &&
                                             callParamDI.CopyAddress.Length != 0)
                                    {
                                        callParamDI.ParamRefAddress =
                                            new CallParameterClassicRefAddressV12_0(iIdent.RefId);
                                        callParamDI.ParamRefAddress.Width = ((IOperand)iIdent).Width;
                                        callParamDI.SetOperandType(actParIeCsType);
                                        callParamDI.CopyAddress =
                                            new[]
                                            {
                                                new CallParameterClassicCopyInOutAddressV12_0()
                                            };
                                        callParamDI.CopyAddress[0].CopyOutSAC =
                                            (int)sacForOutputActuals;
                                        callParamDI.CopyAddress[0].LookAt =
                                            DebugInformationSTLClassicV12_0StatusTarget.OperandValue;
                                        FillParamRefAddressFromOperand(callParamDI.ParamRefAddress,
                                            iIdent);
                                    }
                                    else if (formalSection == Section.Return &&
                                             sacForOutputActuals != null &&
                                             callParamDI.CopyAddress != null &&
                                             callParamDI.CopyAddress.Length != 0)
                                    {
                                        callParamDI.ParamRefAddress =
                                            new CallParameterClassicRefAddressV12_0(iIdent.RefId);
                                        callParamDI.ParamRefAddress.Width = ((IOperand)iIdent).Width;
                                        callParamDI.SetOperandType(actParIeCsType);
                                        callParamDI.CopyAddress =
                                            new[]
                                            {
                                                new CallParameterClassicCopyInOutAddressV12_0(
                                                    callParamDI.CopyAddress[
                                                        callParamDI.CopyAddress.Length - 1])
                                            };
                                        callParamDI.CopyAddress[0].CopyOutSAC =
                                            (int)sacForOutputActuals;
                                        callParamDI.CopyAddress[0].LookAt =
                                            DebugInformationSTLClassicV12_0StatusTarget.OperandValue;
                                        FillParamRefAddressFromOperand(callParamDI.ParamRefAddress,
                                            iIdent);
                                    }
                                }
                                else if (iIdent is ITypeOperand)
                                {
                                    // Type operands are not watched, so their addresses are
                                    // cleared.
                                    callParamDI.CopyAddress = null;
                                    callParamDI.ParamRefAddress = null;
                                    callParamDI.Type = DebugInformationOperandTypeV12_0.Undef;
                                }
                                else if (callParamDI.ParamRefAddress != null &&
                                         actualParam.Operand != null &&
                                         !(
                                             actualParam.Operand is IConstant ||
                                             callParamDI.Type == DebugInformationOperandTypeV12_0.Pointer ||
                                             callParamDI.Type ==
                                             DebugInformationOperandTypeV12_0.Any))
                                {
                                    // For non-constant actuals whose debug type is neither Pointer
                                    // nor Any, an existing reference address only has its ref id
                                    // redirected to the actual operand. Range, byte and bit stay
                                    // as the runtime provided them.
                                    callParamDI.ParamRefAddress.RefId = actualParam.Operand.RefId;
                                }
                                else if (actParIeCsType == TypeClass.Variable)
                                {
                                    callParamDI.CopyAddress = null;
                                    callParamDI.ParamRefAddress = null;
                                    callParamDI.Type = DebugInformationOperandTypeV12_0.Undef;
                                }
                                else
                                {
                                    // Last resort: an entry still typed Undef takes the converted
                                    // actual type, unless the conversion gives Undef or the actual
                                    // is Vari.
                                    DebugInformationOperandTypeV12_0 tmpUserType =
                                        new DebugInformationOperandTypeConverterV12_0().
                                            ConvertOperandTypeToDebugInformationOperandType(actParIeCsType);

                                    if (tmpUserType != DebugInformationOperandTypeV12_0.Undef)
                                    {
                                        if (
                                            callParamDI.Type == DebugInformationOperandTypeV12_0.Undef &&
                                            actParIeCsType != TypeClass.Vari
                                            )
                                        {
                                            callParamDI.Type = tmpUserType;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Global accesses and simple accesses always count as watchable. An interface access
        /// counts only when its top section is IcVar. Anything else, including null, does not.
        /// </summary>
        private bool OperandCanBeDirectlyWatchedInBlockStatus(
            IIdent paramOperand)
        {
            if (paramOperand is IGlobalAccess)
            {
                return true;
            }

            if (paramOperand is ISimpleAccess)
            {
                return true;
            }

            if (paramOperand is IInterfaceAccess)
            {
                if (IdentInfo.TopSection((IInterfaceAccess)paramOperand) == Section.IcVar)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A new patch-call-info helper is created for every call statement. It reports whether the
        /// call's parameter list was patched and returns the library and block parameter lists to
        /// reorder by.
        /// </summary>
        private bool IsCallInfoParamUpdateRequired(
            ICallInfo callInfo,
            out ILibraryParameterInfo[] libParamInfoArray,
            out IList<IBlockParameterInfo> blockParamInfoArray)
        {
            var patchCallInfoFI = BlockLogicExtractionInterface.CreatePatchCallInfoForInstructions(CompileUnit);
            return patchCallInfoFI.IsCallInfoParamUpdateRequired(callInfo, out libParamInfoArray,
                out blockParamInfoArray);
        }


        /// <summary>
        /// Rebuilds the status point's ParamDI in the order of libParamInfo, matching entries by
        /// case-insensitive name. For block parameters [IN1, Out, en] and library parameters [OUT,
        /// IN1], the new array is [original[1], original[0]]. Library parameters without a matching
        /// block parameter leave a null slot, which UpdateCallInfo later fills with a fresh entry.
        /// </summary>
        private void UndoCallInfoPatchForDebugInfo(
            DebugInformationSTLClassicV12_0 dIElement,
            ILibraryParameterInfo[] libParamInfo,
            IList<IBlockParameterInfo> blockParamInfo)
        {
            if (dIElement != null)
            {
                // With a null libParamInfo the result has length 0. ParamDI then becomes empty,
                // and UpdateCallInfo's loop handles no parameters for this call.
                if (libParamInfo == null)
                {
                    // FC or SFC call ==> blockParamInfo is a valid parameter list
                    libParamInfo = new ILibraryParameterInfo[0];
                }

                if (blockParamInfo == null)
                {
                    // External FC or SFC call ==> libParamInfo is a valid parameter list
                    blockParamInfo = new List<IBlockParameterInfo>(0);
                }

                DebugInformationSTLClassicV12_0.LookAtPoint lookAtPointStatus =
                    dIElement.GetLookAtPointStatus();
                if (lookAtPointStatus != null &&
                    lookAtPointStatus.ParamDI != null &&
                    lookAtPointStatus.ParamDI.Length != 0)
                {
                    DebugInformationCallParameterClassicV12_0[] originalParamDI = lookAtPointStatus.ParamDI;
                    DebugInformationCallParameterClassicV12_0[] reorderedParamDI =
                           new DebugInformationCallParameterClassicV12_0[libParamInfo.Length];

                    Dictionary<string, int> blockParamHash =
                        new Dictionary<string, int>(blockParamInfo.Count);
                    for (int iIndex = 0; iIndex < blockParamInfo.Count; iIndex++)
                    {
                        IBlockParameterInfo curBlockParamInfo = blockParamInfo[iIndex];
                        string name = curBlockParamInfo.Name;
                        // A non-empty GenericName takes priority over Name. Two block parameters
                        // whose chosen names differ only in case make Dictionary.Add throw
                        // ArgumentException.
                        if (!string.IsNullOrEmpty(curBlockParamInfo.GenericName))
                        {
                            name = curBlockParamInfo.GenericName;
                        }
                        blockParamHash.Add(name.ToLowerInvariant(), iIndex);
                    }

                    for (int iIndex = 0; iIndex < libParamInfo.Length; iIndex++)
                    {
                        ILibraryParameterInfo curLibParamInfo = libParamInfo[iIndex];
                        int blockParamIndex;

                        if (blockParamHash.TryGetValue(curLibParamInfo.Name.ToLowerInvariant(), out blockParamIndex))
                        {
                            reorderedParamDI[iIndex] = originalParamDI[blockParamIndex];
                        }
                    }

                    // The reordered array replaces the original, so its length follows the library
                    // parameter count rather than the old ParamDI length.
                    lookAtPointStatus.ParamDI = reorderedParamDI;
                }
            }
        }

        /// <summary>
        /// Sets the ref id and splits the operand's bit offset into byte and bit. An offset of 29
        /// gives byte 3, bit 5. The byte part is narrowed to ushort. ISimpleAccess is tested first,
        /// so an identifier that is both a simple and a global access is handled as a simple
        /// access.
        /// </summary>
        private static void FillParamRefAddressFromOperand(
            CallParameterClassicRefAddressV12_0 refAddress,
            IIdent paramOperand)
        {
            if (refAddress != null && paramOperand != null)
            {
                refAddress.RefId = paramOperand.RefId;
                if (paramOperand is ISimpleAccess)
                {
                    ISimpleAccess simpleAccessOperand = (ISimpleAccess)paramOperand;
                    refAddress.Range = simpleAccessOperand.Range;
                    refAddress.Byte = (ushort)(simpleAccessOperand.AbsOffset / 8);
                    refAddress.Bit = (ushort)(simpleAccessOperand.AbsOffset % 8);
                }
                else if (paramOperand is IGlobalAccess)
                {
                    IGlobalAccess globalAccessOperand = (IGlobalAccess)paramOperand;
                    // Global accesses are always placed in the DB range, whatever their own range
                    // is.
                    refAddress.Range = OperandRange.DB;
                    refAddress.Byte = (ushort)(globalAccessOperand.AbsOffset / 8);
                    refAddress.Bit = (ushort)(globalAccessOperand.AbsOffset % 8);
                }
                else if (paramOperand is IInterfaceAccess)
                {
                    IInterfaceAccess interfaceAccessOperand = (IInterfaceAccess)paramOperand;
                    refAddress.Range = OperandRange.IcVar;
                    // Interface accesses add the relative and absolute offsets first. RelOffset 16
                    // and AbsOffset 5 give 21, which is byte 2, bit 5, in the IcVar range.
                    uint debugOffset = interfaceAccessOperand.RelOffset + interfaceAccessOperand.AbsOffset;
                    refAddress.Byte = (ushort)(debugOffset / 8);
                    refAddress.Bit = (ushort)(debugOffset % 8);
                }
            }
        }

        /// <summary>
        /// Only statements that already have an element get recalc info; statements without debug
        /// items are skipped rather than given a new element.
        /// </summary>
        private void CreateRecalcInfo(int statementIndex, IAwlStatement awlStatement)
        {
            if (m_DIElements.ContainsKey(awlStatement.UId))
            {
                CreateRecalcInfo(m_DIElements[awlStatement.UId], statementIndex, awlStatement);
            }
        }

        #endregion operations
    }
}
