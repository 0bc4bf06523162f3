using System;
using System.Linq;

using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Debug.Extension;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLExternal.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.FLDiagram.DOL.Internal.Wires;
using Siemens.Welrator.Lang.Mnemonics.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.Block.Compiler.DOLExternal;
using Siemens.Welrator.Lang.Tags.DOLExternal.Internal;
using Siemens.Welrator.Lang.Tags.DOLExternal.Internal.Modification;
using Siemens.Welrator.Lang.Types.DOLExternal.Basics;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.InstructionCompiler.DOLInternal.Controller;
using Siemens.Welrator.Lang.Platform.DOLExternal.Internal.Exceptions;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.PartInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.AddIdents;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Dependencies;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.CodeGenPlusDebugInformation;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator
{
    internal static partial class PlusGenerator
    {
        /// <summary>
        /// TryIc is static, so setting it affects every later generation in the process until it is
        /// reset.
        /// </summary>
        private static bool m_tryIC = false;
        // Repeats m_TempCompilerNatives built from PlusGenerator.FDL.cs, which creates the same empty shared
        // list through TypedVector<INativeIdent>.Create(); the FLDList named here stands nowhere in the program.
#if TEMPCOMPILERNATIVES_OF_PLUSGENERATOR
        /// <summary>
        /// Shared static list; entries added by one compile remain visible to the next.
        /// </summary>
        private static readonly IFLDList<INativeIdent> m_TempCompilerNatives = new FLDList<INativeIdent>();
#endif


        /// <summary>
        /// Contains description of the compiler used native idents
        /// </summary>
        public static IFLDList<INativeIdent> TempCompilerNatives
        {
            get { return m_TempCompilerNatives; }
        }

        /// <summary>
        /// Tells the plus generator to try the instruction compiler
        /// </summary>
        public static bool TryIc
        {
            get { return m_tryIC; }
            set { m_tryIC = value; }
        }

        public static void ABCDOutA(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if (con == null)
            {
                return;
            }
            if (fragment == null)
            {
                return;
            }

            // Null con or fragment means nothing to generate, but a connection without a part is a
            // broken net and is reported.
            if (con.Part == null)
            {
                throw new PlusGeneratorException("The con param of ABCDOutA does not have a part.");
            }

            IFLDPlusFragment plusFragment = (IFLDPlusFragment)fragment;
            IFLDPart part = con.Part;

            // Unlike ABCOutA, this path asks only TryIc and never the gate's own preference for
            // the instruction compiler.
            if (TryIc && ICCompileHelper.IsReadyForIC(part))
            {
                CompileWithInstructionCompiler(plusFragment, part, part.Connections.Values);
                return;
            }

            // A reference gate wraps the real gate; a gate of neither expected kind leaves gate
            // null and fails on GenerateForPlus.
            IFLDABCDOutGate gate = con.Part.Gate as IFLDABCDOutGate;
            if (con.Part.Gate is IFLDLREFGate)
            {
                gate = (IFLDABCDOutGate)(((IFLDLREFGate)con.Part.Gate).InnerGate as IFLDABCDOutGate);
            }
            gate.GenerateForPlus(con, plusFragment);
        }

        public static void ABCOutA(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if (con == null)
            {
                return;
            }
            if (fragment == null)
            {
                return;
            }

            IFLDPlusFragment plusFragment = (IFLDPlusFragment)fragment;
            IFLDPart part = con.Part;

            // The instruction compiler is used when the gate asks for it or TryIc is set, and only
            // if the part is ready for it; otherwise the gate generates code itself.
            if ((part.Gate.UseInstructionCompiler() || TryIc) && ICCompileHelper.IsReadyForIC(part))
            {
                CompileWithInstructionCompiler(plusFragment, part, part.Connections.Values);
                return;
            }

            IFLDABCOutGate gate = con.Part.Gate as IFLDABCOutGate;
            if (con.Part.Gate is IFLDLREFGate)
            {
                gate = ((IFLDLREFGate)con.Part.Gate).InnerGate as IFLDABCOutGate;
            }
            gate.GenerateForPlus(con, plusFragment);
        }

        public static void AssignmentAttemptIn(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if (con == null)
            {
                throw new ArgumentNullException("con");
            }
            if (fragment == null)
            {
                throw new ArgumentNullException("fragment");
            }

            IFLDPart part = con.Part;

            // Assignment attempts always go through the instruction compiler; a call-only
            // statement is requested exactly when ENO is enabled.
            CompileWithInstructionCompiler((IFLDPlusFragment)fragment, part, part.Connections.Values, !part.DisableENO, true);
        }

        public static void BinaryIn1(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if (con == null)
            {
                return;
            }
            if (fragment == null)
            {
                return;
            }

            IFLDBinaryGate gate = con.Part.Gate as IFLDBinaryGate;
            if (con.Part.Gate is IFLDLREFGate)
            {
                gate = ((IFLDLREFGate)con.Part.Gate).InnerGate as IFLDBinaryGate;
            }

            IFLDPart part = con.Part;

            if ((gate.UseInstructionCompiler() || TryIc) && ICCompileHelper.IsReadyForIC(part))
            {
                // Null leaves the call-only decision to the compiler; scatter and gather blocks
                // always force a call-only statement.
                bool? shouldGenerateCallOnlyStatement = null;
                if (part.Gate.Type == GateTypeInternal.Scatter_Blk ||
                    part.Gate.Type == GateTypeInternal.Gather_Blk)
                    shouldGenerateCallOnlyStatement = true;

                CompileWithInstructionCompiler((IFLDPlusFragment)fragment, part, 
                    part.Connections.Values, 
                    shouldGenerateCallOnlyStatement,
                    gate.JumpIsRequiredForENGeneration());
                return;
            }            

            gate.BinaryIn1(con, fragment);
        }

        public static void BitfieldN(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if (con == null)
            {
                return;
            }
            if (fragment == null)
            {
                return;
            }

            IFLDPlusFragment plusFrag = (IFLDPlusFragment)fragment;

            TypeClass bftype = con.Net.Dependency.IdentInfo.UnorderedTypeFromIdent(con.Wire.PlusGeneratorWireData().Reference.Ident);
            TypeClass rettype = con.Net.Dependency.IdentInfo.OrderedTypeFromType(bftype);

            IIdent opcode;
            // The constant opcode selects the bitfield direction: 1 for the SBitfield gate, 0 for
            // every other bitfield gate.
            if (con.Part.GateFacade.GateType == GateTypeInternal.SBitfield)
            {
                opcode = plusFrag.CreateConstantRef(TypeClass.BOOL, con.Net.Dependency.IdentManager, 1, "");
            }
            else
            {
                opcode = plusFrag.CreateConstantRef(TypeClass.BOOL, con.Net.Dependency.IdentManager, 0, "");
            }

            IFLDWire dnWire = con.Part.AccessHelper.GetWire(PinNames.In1);
            IFLDWire  exprWire = con.Part.AccessHelper.GetWire(PinNames.In2);

            IFLDReference d1 = dnWire.PlusGeneratorWireData().Reference;
            IFLDReference e1 = exprWire.PlusGeneratorWireData().Reference;

            IOperand d = d1.Operand;
            IOperand e = e1.Operand;

            IDebugOperand debugExpr;

            // The bound check runs only for a storage operand with a constant index; for example
            // bounds 1..10 with index 12 give 12 + 1 = 13 > 10 and throw. Dynamic indices are not
            // checked here.
            if (d is ISimaticStorage && e is IConstant)
            {
                int lowIndex;
                int highIndex;
                if (con.Net.Dependency.IdentInfo.GetArrayInfo(con.Net.Dependency.IdentManager, d, out lowIndex, out highIndex) && highIndex < ((IConstant)e).ConstantValue.S7IntVal + lowIndex)
                {
                    throw new PlusGeneratorException("exceeded array bounds");
                }

            }            

            debugExpr = plusFrag.DebugInfo.ReadOperand(e, e.Type.TypeClass).Attach(exprWire, e.Type.TypeClass, null);

            IPlusStatement call = plusFrag.GeneratesWithType(rettype, PlusOperator.CallBitField, con, d.ToReference(d1.UId), opcode.ToReference(con.GetLanguageElementId()), e.ToReference(e1.UId));
            // The opcode constant is only needed by this call, so its lifetime ends at this
            // statement.
            call.AddEndLifetime(opcode);
            call.NoInterrupt = false;

            CheckEnEno(con, call, plusFrag);

            // The expression debug operand must link to the real statement only after CheckEnEno
            // has set the condition and ENO.
            debugExpr.LinkInputOperandToRealStatement(call.ToRealStatement());

            plusFrag.DebugInfo.ReadOperand(dnWire).Attach(dnWire); //also attach to dn

            // Status for a bitfield part always shows true; it carries no RLO of its own.
            plusFrag.PartStatusCalculator.GetTrue().Attach(con.Part);
        }

        public static void BlockCoilIn(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if (con == null)
            {
                return;
            }
            if (fragment == null)
            {
                return;
            }
            IFLDPlusFragment plusFrag = (IFLDPlusFragment)fragment;
            // The negated input load must come before the exchange so the OpenDB store sees the
            // current RLO.
            plusFrag.LoadNegated(con);
            if (con.Part.GateFacade.GateType == GateTypeInternal.OpenDB)
            {
                IIdentManager identManager = con.Net.Dependency.IdentManager;

                INativeIdent ptr = con.Net.Dependency.IdentInfo.GetLocalPtr(identManager);

                plusFrag.Generates(PlusOperator.StoreExchangeRef, con, ptr.ToReference(con.GetLanguageElementId()), Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.PinID.Get(PinNames.RefDB2Deref));

                // The local pointer is released right after the exchange so later parts can reuse
                // it.
                ptr.Reserved = false;
            }
        }

        public static void BoundDim(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if (con == null)
            {
                return;
            }
            if (fragment == null)
            {
                return;
            }

            IFLDBinaryGate gate = con.Part.Gate as IFLDBinaryGate;
            if (con.Part.Gate is IFLDLREFGate)
            {
                gate = ((IFLDLREFGate)con.Part.Gate).InnerGate as IFLDBinaryGate;
            }

            IFLDPart part = con.Part;

            // Without the instruction compiler this gate produces no code at all; TryIc is not
            // consulted here.
            if ((gate.UseInstructionCompiler() && ICCompileHelper.IsReadyForIC(part)))
            {
                CompileWithInstructionCompiler((IFLDPlusFragment)fragment, part, part.Connections.Values, true, gate.JumpIsRequiredForENGeneration());
                return;
            }
            //do nothing
        }

        /// <summary>
        /// Creates plus code for many blocks. They are FB, FC and function blocks of the S7 Lib like MOVE, MUL etc.
        /// </summary>
        public static void CallBoxCallOnly(IFLDPartConnection con, IFLDPlusFragment frag, IFLDCallPart callPart)
        {
            if (callPart != null)
            {
                IFLDPart part = callPart;

                part.AccessHelper.TryGetWire(new NumberedPinID(PinNames.IN, 1), out var inWire);
                part.AccessHelper.TryGetWire(new NumberedPinID(PinNames.IN, 3), out var countWire);
                var elemOperand = inWire?.PlusGeneratorWireData()?.Reference?.Operand;
                var countOperand = countWire?.PlusGeneratorWireData()?.Reference?.Operand;
                var part2 = part.AsInstructionPart;
                // Serialize and deserialize calls with a supported element and count sequence go
                // to the instruction compiler instead of a plain call.
                if (ICCompileHelper.IsSerializeDeserializeSupportingSequence(part2?.GenericInterface, elemOperand, countOperand))
                {
                    CompileWithInstructionCompiler(frag, part, part.Connections.Values, true);
                    return;
                }
                //create the Call instruction:

                IFLDPartConnection enon = con;

                IFLDCallBoxGate callBoxGate = part.Gate as IFLDCallBoxGate;
                if (callBoxGate == null)
                {
                    // For a reference gate the call-box gate is its inner gate; if part.Gate is
                    // neither kind the cast yields null and the next line dereferences it.
                    callBoxGate = (part.Gate as IFLDLREFGate).InnerGate as IFLDCallBoxGate;
                }
                if (callBoxGate == null)
                {
                    throw new NetException("Could not caste to CallboxGate");
                }
                if (callPart.CodeBlock != null)
                {
                    string s = callPart.CodeBlock.ToString();
                }

                IFLDReference codeRef = (callPart.CodeBlock == null) ? null : callPart.CodeBlock;

                IBlockInterfaceInfo blkif = callPart.BlockIF;


                bool fakeOutputUsed = part.DisableENO && enon != null && enon.Wire.Layer.IsLayerCode;
                if (fakeOutputUsed)
                {
                    part.AccessHelper.TryGetConnection(PinNames.ENO, out var eno);
                    if (eno == null || eno.Wire == null)
                        fakeOutputUsed = false;
                }

                IIdent fake = null;
                if (fakeOutputUsed)
                {
                    fake = part.Net.TempIdentContainer.NextAvailableCompilerBit();
                    frag.Generates(PlusOperator.SetStörbit, enon, fake);
                }

                IPlusStatement call;
                IFLDReference dbRef = null;

                int wirecount = callPart.AccessHelper.ConnectionsCount;

                if (callPart.DataBlock != null)
                {
                    dbRef = callPart.DataBlock;
                }
                else if (part is IFLDInstructionPart && ((IFLDInstructionPart)part).DataBlock != null)
                {
                    dbRef = ((IFLDInstructionPart)part).DataBlock;
                }

                // A null con is allowed here: the call is then attached to the line-out
                // connection, or else to the first connection of the part, which throws if the
                // part has none.
                if (con == null)
                {
                    //get the first out connection
                    if (!(part.AccessHelper.TryGetLineOutConnection(out con)))
                    {
                        con = callPart.Connections.Values.First();  //if there is not a connection, connect with the first one connected
                    }
                }

                call = callBoxGate.GenerateCall(frag, PlusOperator.Call, con, codeRef, blkif, dbRef);
                if (part.DisableENO)
                {
                    frag.CreateDebugInfoForDisabledEnoCall(call.CallInfo);
                }
                // A formal Q output temp is zeroed at the call, then cleared so it is consumed
                // only once per generation.
                if (callPart.TempForFormalQOutput != null)
                {
                    var op = PlusOperator.AssignZero;
                    frag.Generates(op, con, callPart.TempForFormalQOutput);
                    frag.CreateDebugInfoForDisabledEnCall(call.CallInfo);
                    var valueDeb = frag.DebugInfo.ReadOperand(callPart.TempForFormalQOutput, TypeClass.BOOL).Attach(callPart);
                    // A wire with exactly two connections means this box is the only element in
                    // the rung, so the RLO for debugging is taken from the Q output temp.
                    if (con.Wire.Connections.Count == 2)//fake output will be used to get the rlo dependent on eno.
                    {
                        //if the only connection is an out connection then we are a one-element rung
                        //to be more compatible to the S5, the RLO has to be calculated
                        frag.DebugRlo = valueDeb;
                        frag.CreateDebugInfoForConnectedLineOut(con);
                    }
                    callPart.TempForFormalQOutput = null;
                }

                // A power-rail connection with ENO disabled and EN outside layer code has no fake
                // bit, so the RLO must be stored explicitly after the call.
                bool isConToPowerRail = IsPowerRailConnection(con, frag) && part.DisableENO && enon != null && !enon.Wire.Layer.IsLayerCode;
                if (fakeOutputUsed)
                {
                    IIdent tmpbit = fake; 
                    frag.Generates(PlusOperator.EnergizeInSet, enon, tmpbit);
                }
                else
                {
                    if (isConToPowerRail)
                    {
                        //max power rail output need store RLO
                        frag.Generates(Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.Store, enon);
                    }
                }

                // A call is made conditional only when it has an EN connection that does not come
                // straight from the power rail; without EN it always runs unconditionally.
                if (enon != null)
                {
                    if (IsPowerRailConnection(con, frag))
                    {
                        //don't store output to negated output flag
                        call.Cond = false;
                    }
                    else
                    {
                        call.Cond = true;
                    }
                }
                else
                {
                    call.Cond = false;
                }
            }
        }

        public static void CallBoxEn(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if (con == null || fragment == null)
            {
                return;
            }

            IFLDPlusFragment plusFrag = (IFLDPlusFragment)fragment;

            // Input statements must come before the call so EN and the inputs are loaded when the
            // call is built.
            GenerateInputStatement(con, plusFrag);

            CallBoxCallOnly(con, plusFrag, con.Part as IFLDCallPart);
        }

        public static void CaseK(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if (con == null)
            {
                return;
            }
            if (fragment == null)
            {
                return;
            }

            int iN = fragment.Compiler.StatementCount;

            IFLDPlusFragment tfrag = (IFLDPlusFragment)fragment;
        }

        public static void CheckEnEno(this IFLDPartConnection con, IPlusStatement st, IFLDPlusFragment frag)
        {
            if (con == null)
            {
                throw new System.ArgumentNullException("con");
            }
            if (st == null)
            {
                throw new System.ArgumentNullException("st");
            }
            // EN decides whether the statement runs conditionally, ENO whether its result is
            // passed on; both are read from the part's pins.
            SetCondFromPin(con, st, PinNames.EN, frag);                 // Check EN Pin
            SetEnoFromPin(con.Part, st, PinNames.ENO);                  // Check ENO Pin
        }

        public static void CoilInOnly(IFLDPartConnection inCon, IFLDPlusFragment frag)
        {
            if (inCon == null || frag == null || inCon.Wire == null)
            {
                return;
            }
            // On the power rail the input is always true, so a zero load is issued instead of
            // reading a wire; reset IEC timer coils need no load at all.
            if (IsPowerRailConnection(inCon, frag))
            {
                if (!(inCon.Part.Gate is IFLDResetIECTimerCoilGate))
                    frag.Generates(PlusOperator.LoadZero, inCon);
            }
            else
            {
                // A wire reference is read directly unless it is a long simple assign without an
                // operand; in that case the negated RLO is loaded instead.
                if (inCon.Wire.PlusGeneratorWireData().Reference != null &&
                    (!inCon.Wire.PlusGeneratorWireData().LongSimpleAssign || inCon.Wire.PlusGeneratorWireData().Reference.Operand != null))
                {
                    TypeClass t = inCon.Wire.PlusGeneratorWireData().Reference.Operand.Type.TypeClass;
                    PlusOperator load = inCon.Part.Gate.GetPlusLogicInOperator(true, inCon.Negated, t);
                    IDebugOperand debugInValue = frag.ReadAndCreateDebugInfoForLeaf(inCon);
                    IPlusStatement loadInValue = frag.Generates(load, inCon, OperandSource.Wire);
                    debugInValue.LinkInputOperandToRealStatement(loadInValue.ToRealStatement());
                }
                else
                {
                    frag.LoadNegated(inCon);
                }
            }
        }

        public static void CoilOperand(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if (con == null)
            {
                return;
            }
            if (fragment == null)
            {
                return;
            }
            IFLDPlusFragment plusFrag = (IFLDPlusFragment)fragment;
            // The input must be loaded before the coil operand is written, because the coil stores
            // the current RLO.
            CoilInOnly(con.Part.AccessHelper.GetConnection(PinNames.Inn), plusFrag);     // IN
            CoilOperandOnly(con, plusFrag);
        }
    }
}
