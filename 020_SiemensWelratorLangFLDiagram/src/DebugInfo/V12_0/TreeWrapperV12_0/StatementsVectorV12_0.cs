/*
 * Extends a statements vector so that each tag's entry can carry FLD classic V12_0 debug
 * information, and resolves the SAC address for a statement from STL classic debug information.
 * AddFldStatusDI stores a fresh entry per tag, and GetFldStatusDI reads it back. GetSAC looks up
 * the STL debug information in the net's debug unit information creator by UId, then falls back to
 * the statement's own DIElement. It then picks a look-at point by vector type. A result of -1
 * means no SAC could be resolved.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugInformation;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.TreeWrapper;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.TreeWrapperV12_0
{
    using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.UnitInformationCreator;

    /// <summary>
    /// StatementsVectorV12_0
    /// </summary>
    internal class StatementsVectorV12_0 : StatementsVector
    {
        /// <summary>
        /// StatementsVectorV12_0
        /// </summary>
        public StatementsVectorV12_0(IFLDNode node)
            : base(node)
        {

        }

        /// <summary>
        /// Returning the V12_0 entry type here is what lets AddFldStatusDI cast the result without
        /// a type check.
        /// </summary>
        protected override StatementsVector.SACInfo GetNewSACInfo()
        {
            return new SACInfoV12_0(this);
        }



        /// <summary>
        /// Adds a FldStatusDI to a key.
        /// </summary>
        public bool AddFldStatusDI(StatementsVectorType tag, DebugInformationFLDClassicV12_0 fldStatusDI)
        {
            // Removing the old entry first means Add never meets an existing key for this tag. Any
            // other state the old entry held is dropped, because a fresh entry replaces it.
            if (StatementList.ContainsKey(tag))
            {
                StatementList.Remove(tag);
            }
            SACInfoV12_0 statusInfo = (SACInfoV12_0)GetNewSACInfo();
            statusInfo.FldStatusDI = fldStatusDI;
            StatementList.Add(tag, statusInfo);
            return true;
        }

        /// <summary>
        /// Returns the FldStatusDI assigned to type.
        /// </summary>
        public DebugInformationFLDClassicV12_0 GetFldStatusDI(StatementsVectorType tag)
        {
            StatementsVector.SACInfo info = null;
            // A missing tag, or an entry of the base SACInfo type, yields null rather than an
            // exception.
            if (StatementList.TryGetValue(tag, out info) && info is SACInfoV12_0)
            {
                return ((SACInfoV12_0)info).FldStatusDI;
            }
            return null;
        }

        public class SACInfoV12_0 : StatementsVector.SACInfo
        {
            /// <summary>
            /// Set only through AddFldStatusDI, which creates a new entry for each call.
            /// </summary>
            private DebugInformationFLDClassicV12_0 m_FldStatusDI;

            public SACInfoV12_0(StatementsVectorV12_0 statementsVector)
                : base(statementsVector)
            {
            }

            public DebugInformationFLDClassicV12_0 FldStatusDI
            {
                set { m_FldStatusDI = value; }
                get { return m_FldStatusDI; }
            }

            public override long GetSAC(StatementsVectorType type)
            {
                // A non-negative m_SAC held by the base entry is returned as is, without any
                // lookup.
                if (m_SAC >= 0)
                {
                    return m_SAC;
                }
                if (AwlStatement == null && AwlReference == null)
                {
                    return -1;
                }
                if (StatementsVector == null)
                {
                    return -1;
                }

                if (StatementsVector.Node == null)
                {
                    return -1;
                }

                // Without a compile unit on the node's net dependency, no debug information is
                // looked up and -1 is returned.
                if (StatementsVector.Node.Tree.Net.Dependency.CompileUnit == null)
                {
                    return -1;
                }
                int uniqueId = -1;

                // When both a statement and a reference are set, the statement's UId is used.
                if (AwlStatement != null)
                {
                    uniqueId = AwlStatement.UId;
                }
                else if (AwlReference != null)
                {
                    uniqueId = AwlReference.UId;
                }
                else
                {
                    return -1;
                }

                DebugInformationSTLClassicV12_0 diStl = null;

                // Lookup by UId happens only when the net's creator is the combined FLD and STL
                // classic V12_0 creator.
                if (diStl == null 
                    && StatementsVector.Node.Tree.Net.DebugUnitInformationCreator is DebugUnitInformationCreatorFLDAndSTLClassicV12_0)
                {
                    diStl = (DebugInformationSTLClassicV12_0)((DebugUnitInformationCreatorFLDAndSTLClassicV12_0)StatementsVector.Node.Tree.Net.DebugUnitInformationCreator)
                              .GetElementDI(uniqueId, typeof(DebugInformationSTLClassicV12_0));
                }

                // If the creator gives nothing, the statement's own DIElement is used. A reference
                // alone has no such fallback, so it ends at -1.
                if (diStl == null)
                {
                    IDebugInfoSTLStatement awlStatement = (IDebugInfoSTLStatement)AwlStatement;
                    if (awlStatement != null)
                    {
                        diStl = (DebugInformationSTLClassicV12_0)awlStatement.DIElement;
                    }
                }

                if (diStl == null)
                {
                    return -1;
                }

                long result = -1;
                switch (type)
                {
                    // For jumps, the jump look-at point is preferred. The status point is the
                    // fallback, and -1 is returned if neither exists.
                    case StatementsVectorType.Jump:
                        {
                            DebugInformationSTLClassicV12_0.LookAtPoint look = null;
                            look = diStl.GetLookAtPointJump();
                            if (look == null)
                            {
                                look = diStl.GetLookAtPointStatus();
                                if (look == null)
                                {
                                    return -1;
                                }
                            }
                            result = look.SAC;
                        }
                        break;
                    // Part and every other type use the status look-at point first.
                    case StatementsVectorType.Part:
                    default:
                        {
                            DebugInformationSTLClassicV12_0.LookAtPoint look = diStl.GetLookAtPointStatus();
                            if (look == null)
                            {
                                // Only CALL, CALLSP and CLR statements may fall back to the jump
                                // look-at point. For example, a CALL with no status point but a
                                // jump point returns the jump point's SAC.
                                if (AwlStatement != null && (AwlStatement.Operation == Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.CALL ||
                                                              AwlStatement.Operation == Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.CALLSP ||
                                                              AwlStatement.Operation == Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.CLR))
                                {
                                    look = diStl.GetLookAtPointJump();
                                    if (look == null)
                                    {
                                        return -1;
                                    }
                                }
                                else
                                {
                                    // Any other operation, or an entry holding only a reference,
                                    // gets -1 when no status point exists.
                                    return -1;
                                }
                            }
                            result = look.SAC;
                        }
                        break;
                }

                return result;
            }
        }
    }
}
