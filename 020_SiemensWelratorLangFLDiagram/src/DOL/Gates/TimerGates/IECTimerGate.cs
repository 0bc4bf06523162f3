using System;
using System.Diagnostics.CodeAnalysis;

using Siemens.Welrator.Lang.BlockLogic.DebugInfo;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.IdentInfo_util;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Types;
using Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.DOLExternal.PartInfo;
using Siemens.Welrator.Lang.PLInternal.BlockLogic;
using Siemens.Welrator.Lang.PLInternal.LangElementMapping;
using Siemens.Welrator.Lang.Symbols.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.FlDiagram;
using Siemens.Welrator.PlcLanguages.FlDiagram.DOLPrivate.PartKind;
using Siemens.Welrator.PlcLanguages.FlDiagram.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.TimerGates
{
    //-------------------------------------------------------------------------
    /// <summary>
    /// This is the gate for the FLD-IEC timer fb calls (TON/TOF/TP).
    /// 
    /// After the timer call it generates the storage of the Q output
    /// (GenerateProDiagClientStorage).
    /// </summary>
    //-------------------------------------------------------------------------
    
    internal class IECTimerGate : TimerGate, DOLPrivate.GateInterface.IFLDIECTimerGate
    {
        /// <summary>
        /// public ctor
        /// </summary>
        public IECTimerGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
            // initialize wire selector
            WireSelector = new FldPartsVector.WireSelectorPartAndReferenceWire
                (
                family.Type
                );
        }

        /// <summary>
        /// The debug status of an unconnected Q output is read from the Q member of the timer's
        /// instance data block as a BOOL, so the part must be an instruction part with an instance
        /// data block.
        /// </summary>
        protected override void CreateDebugInfoForUnconnectedLineOut(IFLDPartConnection lineOutConnection, IFLDPlusFragment frag)
        {
            IIdent instanceIdent = ((IFLDInstructionPart)lineOutConnection.Part).DataBlock.Ident;
            frag.DebugRlo = frag.DebugInfo.ReadMember(
                                                                instanceIdent,
                                                                TypeClass.BOOL,
                                                                frag.IdentInfo.sIECQ);
            frag.DebugRlo.Attach(lineOutConnection.Part);
        }

        /// <summary>
        /// check the top node (type timer): an enabled EN is rejected for the
        /// IEC compiler, all else is checked by the base gate
        /// </summary>
        /// <returns>ErrorMessage</returns>
        public override ErrorMessage CheckNode(IFLDNode current)
        {
            // Only the IEC compiler rejects an enabled EN; other compiler types go straight to the
            // base checks.
            if (CompilerSettingsFLD.GetCompilerType(current.Tree.Net)
                == CompilerType.IEC)
            {
                // EN that is unset, or set to false, passes; only an explicit true is an error.
                if (current.PartAttributes.EN.HasValue)
                {
                    if (current.PartAttributes.EN.Value)
                    {
                        return new ErrorMessage(null,
                        (int) DOLPrivateErrorCodes.exactlyTwoSons,
                            current.GateType.ToString(),
                            current.Gate.Type.ToString()
                            );
                    }
                }
            }
            return base.CheckNode(current);
        }

        /// <summary>
        /// Son numbers map one to one onto family pin numbers, with no offset.
        /// </summary>
        public override int GetFamilyPinNumber(int sonNumber)
        {
            return sonNumber;
        }

        /// <summary>
        /// The nr of the boolean inputs (without timer value)
        /// </summary>
        public override int NumberOfSons(int size, IFLDPartAttributes partAttributes)
        {
            // The last input is the timer value and is not a boolean son, so a box of size 4 has 3
            // sons.
            return size - 1;
        }

        /// <summary>
        /// overwrite of noOfNodes, to make all pins of the timer available in
        /// ren procdure calls
        /// </summary>
        public override int NoOfNodes(IFLDPartAttributes partAttributes)
        {
            // An enabled EN adds two pins to the box, giving 6 nodes instead of 4.
            if (partAttributes.EN.HasValue)
            {
                if (partAttributes.EN.Value)
                    return 6;
            }
            return 4;
        }

        /// <summary>
        /// overwrite because the son after the first boolean contact can also
        /// be Nop, or something else in case compatibility, since we do not have
        /// NOP  available anymore in the variants
        /// </summary>
        /// <returns></returns>
        protected override ErrorMessage CheckSons(
            IFLDNode current, 
            ErrorMessage errorMessage, 
            GateTypeInternal gt,
            ref IFLDNode son)
        {
            // cnt counts the sons to the right of the first one, so the first right sibling is 1
            // and the second is 2.
            int cnt = 0;
            son = current.First;
            // The first son must be a set box, a node or a leaf; a null first son is not handled
            // here.
            if (!son.IsSetBoxNodeOrLeaf())
            {
                return new ErrorMessage(null,
                    (int) DOLPrivateErrorCodes.exactlyTwoSons,
                    son.GateType.ToString(), gt.ToString());
            }
            while ((son = son.Right) != null)
            {
                cnt++;

                // The second son to the right is checked separately because it may be a Nop or,
                // for compatibility, another gate; every other son must be a Contact.
                if (cnt == 2)
                {
                    CheckSon2(ref errorMessage, son.GateType, son);
                }
                else
                {
                    if (son.GateType != GateTypeInternal.Contact)
                    {
                        // A later error overwrites an earlier one and the loop goes on, so only
                        // the last failing son is reported.
                        errorMessage = new ErrorMessage(null,
                            (int) DOLPrivateErrorCodes.lowerSonsNotOnlyNops,
                            son.GateType.ToString(), gt.ToString());
                    }
                }
            }
            // When every son passes, the errorMessage passed in is returned unchanged.
            return errorMessage;
        }
        /// <summary>
        /// second son must be a Nop
        /// </summary>
        protected virtual void CheckSon2(
            ref ErrorMessage errorMessage, GateTypeInternal gt, IFLDNode son)
        {
            if (son.GateType != GateTypeInternal.Nop)
                errorMessage = new ErrorMessage(
                    null,
                    (int) DOLPrivateErrorCodes.lowerSonsNotOnlyNops,
                    son.GateType.ToString(), gt.ToString());
        }    

        /// <summary>
        /// generate the STOUT which generates the RLO value as output of the
        /// TON function. In contrast to the SCLTIMER, here the OUT is not a
        /// parameter of the FBCall. It is generated after the FB call as STOUT.
        /// </summary>
        public override void GenerateProDiagClientStorage(
            IFLDNode current, 
            IFLDPlusFragment frag,
            IStorageGenerator storageGenerator)
        {
            IFLDPartConnection con = null;
            current.Part.AccessHelper.TryGetConnection(
                PinNames.Q, 
                out con);
            // The Q connection may be null if the part has no Q pin; IECTimerQ receives it as it
            // is.
            PlusGenerator.PlusGenerator.IECTimerQ(con, frag);

            // Everything emitted after the last load of Q is removed, so the RLO storage below
            // follows the load directly.
            IBaseStatement loadStatement = StripOutStatementsUpToLDx_Q(frag);
            // When no load statement with an operand is found, no storage is generated; the
            // statements may already have been removed by then.
            if (loadStatement?.Operands?[0]?.Operand == null)
            {
                return;
            }

            // The storage is tagged with the net and part ids so that it maps back to this box.
            foreach (IPlusStatement statement in storageGenerator.GenerateRLOStorage(
                new Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.LanguageElement(current.Part.Net.UId, current.Part.UId)))
            {
                frag.Compiler.StatementArray.Add(statement);
            }
        }

        /// <summary>
        /// Walks backwards from the end and removes each statement until the first DataTab_LD or
        /// DataTab_L, which is kept and returned. If none is found, the list ends up empty and null
        /// is returned.
        /// </summary>
        private static IBaseStatement StripOutStatementsUpToLDx_Q(IFLDPlusFragment frag)
        {
            for (int i = frag.Compiler.StatementArray.Count - 1; i >= 0; i--)
            {
                IPlusStatement s = frag.Compiler.StatementArray[i] as IPlusStatement;
                if (s != null && s.Operation == PlusOperator.DataTab_LD ||
                    s != null && s.Operation == PlusOperator.DataTab_L)
                {
                    return s;
                }
                else
                {
                    frag.Compiler.StatementArray.RemoveAt(i);
                }
            }
            return null;
        }
    }
}
