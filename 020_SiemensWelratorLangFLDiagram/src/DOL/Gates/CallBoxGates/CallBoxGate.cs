/*
 * Implements the diagram gate for call boxes: it creates call parts, maps the node's son positions
 * to pins, picks a call parser from what the call part refers to, and emits the call statement
 * with its actual parameters. Son 0 and son 1 are not parameters, son 2 is the EN pin and each
 * later son is a numbered parameter pin. Parse obtains a parser through GetCallParser and hands it
 * the node and fragment. GenerateCall collects one operand per parameter pin through
 * GetCallOperandReference, then builds the statement through GenerateCallStatement and
 * InitCallInfo and fills in callee, instance and parameters.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CallBoxGates {
	internal class CallBoxGate : EnBoxGate, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.IFLDCallBoxGate, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.IFLDEnBoxGate, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.IFLDBoxGate, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.IFLDGate
	{
		public CallBoxGate(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDFamily family, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal type) : base(family, type) {
			if (family == null) {
				throw new System.ArgumentNullException("family");
			}
			// The part and wire selectors are built from the family's type, so the gate's
			// selection behaviour follows the family it was created for.
			PartSelector = new Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector.PartSelectorPartAndNotPart(family.Type);
			WireSelector = new Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector.WireSelectorWireAndNotWire(family.Type);
		}

		public override Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartAttributes NewPartAttributes(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDNet net, int partUID) {
			// Call parts get call-specific attributes built from the net alone; CreatePart relies
			// on this to attach attributes to every call part it makes.
			return new Siemens.Welrator.Lang.FLDiagram.DOL.PartAttributes.CallPartAttributes(net);
		}

		public override int CalcCardinality(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDNode n) {
			if (n == null) {
				throw new System.ArgumentNullException("n");
			}
			// Number of sons that are not parameters: two by default, three when the callee's
			// block type has an instance, which takes one more son.
			int nSonBoxEN;
			nSonBoxEN = 2;
			// The pattern match fails when the first son has no tree reference or its ident is not
			// a block interface, leaving the count at 2.
			if (n.First.TreeReference != null && n.First.TreeReference.Ident as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IBlockInterfaceInfo is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IBlockInterfaceInfo blockInterfaceInfo2 && n.Tree.Net.Dependency.IdentInfo.BlockTypeHasInstance(blockInterfaceInfo2)) {
				nSonBoxEN = 3;
			}
			// Example: a node with 7 sons whose first son names a block type with an instance
			// gives 7 - 3 = 4; without an instance it gives 7 - 2 = 5.
			return Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FLDNodeExtension.CountSons(n) - nSonBoxEN;
		}

		public Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDReference GetCallOperandReference(int pinNumber, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPart part, out bool Negated, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPlusFragment plusFragment) {
			if (part == null) {
				throw new System.ArgumentNullException("part");
			}
			// Delegates to the fragment, which also reports through Negated whether the operand at
			// that pin is negated; GenerateCall uses that flag to decide whether to route the
			// operand through a compiler bit.
			return plusFragment.GetOperandReferenceFromPart(part, pinNumber, out Negated);
		}

		public override Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPart CreatePart(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDNet net, int iPart) {
			// The part is linked to its net and to this gate before its attributes are created,
			// and it is registered in the net's parts before being returned.
			Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.CallPart callPart = new Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.CallPart(iPart);
			callPart.Net = net;
			callPart.Gate = this;
			callPart.PartAttributes = NewPartAttributes(net, iPart);
			net.Parts.Add(callPart);
			return callPart;
		}

		public override bool IsOutPin(int sonNumber, Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings.TargetType targetType) {
			// The target type is ignored: sons 0 and 1 are inputs, son 2 (EN) and every later son
			// count as out pins.
			return sonNumber >= 2;
		}

		public override Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnectionInternalUId GetPinID(Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings.TargetType targetType, int sonNumber, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartAttributes attribs) {
			// Negative son numbers and sons 0 and 1 all fall through to the null result, so they
			// have no pin ID.
			if (sonNumber >= 0) {
				switch (sonNumber) {
					case 0:
					case 1:
						break;
					case 2:
						return Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.PinID.Get(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.pn_en);
					default:
						// Parameter pins are numbered from 1: son 3 becomes numbered pin 1, son 5
						// becomes numbered pin 3.
						return new Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.NumberedPinID(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.Undef, sonNumber - 2);
				}
			}
			
			return null;
		}

		public override bool CanGenerateConnection(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnection con) {
			// The EN pin always produces a connection, even without a wire or when GenerateNothing
			// is set.
			if (con.Pin != null && con.Pin.UId.Name == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.pn_en) {
				return true;
			}
			// Any other pin needs both a pin and a wire, must not be marked GenerateNothing, and
			// its wire must lie on a code layer.
			if (con.Pin == null || con.Wire == null || con.GenerateNothing) {
				return false;
			}
			return (!(con.Wire != null) || con.Wire.Layer.IsLayerCode);
		}

		public override void Parse(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDNode current, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPlusFragment frag) {
			// A null node gives a null part, for which GetCallParser finds no parser, so the
			// GateException below is thrown.
			Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.IFLDCallParser callParser = GetCallParser(current?.Part, this);
			if (callParser != null) {
				callParser.Parse(current, frag);
				return;
			}
			throw new GateException("CallParser not found!");
		}

		/// <summary>
		/// The gate is passed in explicitly and handed to the chosen parser; null is returned when
		/// no branch matches.
		/// </summary>
		public Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.IFLDCallParser GetCallParser(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPart part, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.IFLDCallBoxGate callBoxGate) {
			Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.IFLDCallParser fLDCallParser;
			fLDCallParser = null;
			// Parts whose gate is an LREF gate are chosen by the callee type class, and all other
			// parts by their block interface attributes.
			if ((part?.Gate as Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.IFLDLREFGate) is Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.IFLDLREFGate) {
				if (part.AsCallPart.BlockIF == null) {
					// The block interface ident is created on demand so that the callee type can
					// be looked up below.
					part.AsInstructionPart.CreateBlockInterfaceIdent();
				}
				Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IBlockInterfaceInfo blockInterfaceInfo = part.AsCallPart.BlockIF;
				// This value is kept when no block interface is available; it matches none of the
				// cases below, so no parser is chosen.
				Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass typeClass = (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)255;
				if (blockInterfaceInfo != null) {
					typeClass = part.Net.Dependency.IdentInfo.GetCalleeType(part.Net.Dependency.IdentManager, blockInterfaceInfo);
				}
				switch (typeClass) {
					case (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)22:
					case (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)25:
					case (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)26:
						// These type classes explicitly leave the parser null.
						break;
					case (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)23:
					case (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)32:
						fLDCallParser = new Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CallBoxGates.CallParsers.FBParserPolymorphic(callBoxGate);
						break;
					case (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)24:
					case (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)33:
						fLDCallParser = new Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CallBoxGates.CallParsers.FCParserPolymorphic(callBoxGate);
						break;
					case (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)21:
					case (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)27:
						fLDCallParser = new Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CallBoxGates.CallParsers.FBMIParserPolymorphic(callBoxGate);
						break;
				}
			} else if (part?.AsCallPart?.CodeBlock?.Ident != null) {
				// The FC check comes first; an FB only gets a parser when its instance is either
				// local or global, and the local check is tried first.
				if (part.PartAttributes.BlockIfIsFcOrSFc()) {
					fLDCallParser = new Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CallBoxGates.CallParsers.FCParser(callBoxGate);
				} else if (part.PartAttributes.BlockIfIsFbOrSFb()) {
					// The instance data block ident may be null here; it is passed on unchanged to
					// both instance checks.
					Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent iDB = part?.AsCallPart?.DataBlock?.Ident;
					if (part.PartAttributes.BlockIfIsFbOrSFbWithLocalInstance(iDB)) {
						fLDCallParser = new Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CallBoxGates.CallParsers.FBMIParser(callBoxGate);
					} else if (part.PartAttributes.BlockIfIsFbOrSFbWithGlobalInstance(iDB)) {
						fLDCallParser = new Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CallBoxGates.CallParsers.FBParser(callBoxGate);
					}
				}
			}
			return fLDCallParser;
		}

		protected override bool NodeCountOK(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDNode parent, int nSon) {
			if (parent == null) {
				throw new System.ArgumentNullException("parent");
			}
			// Any son count is accepted, so the count check in CheckNode never fails for this
			// gate.
			return true;
		}

		protected override Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator.ErrorMessage CheckSons(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDNode current, Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator.ErrorMessage errorMessage, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal gt, ref Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDNode son) {
			// No per-son checks are done: the passed message is returned unchanged, which is null
			// when called from CheckNode.
			return errorMessage;
		}

		public override OrigFldContentPartsType GetOrigFldPartsType(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDWire wire) {
			if (wire == null) {
				throw new System.ArgumentNullException("wire");
			}
			// Only the first connection of the wire is examined, and only when it is a part
			// connection.
			if (wire.AccessHelper.ConnectionCount >= 1 && wire.Connections[0] as Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnection is Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnection fLDPartConnection) {
				if (fLDPartConnection.UId.Name == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.pn_eno) {
					// ENO leads out of the part itself, while the out pin leads out of the
					// negation; any other pin, or a wire with no connections, gives None.
					return OrigFldContentPartsType.Wire_outOfThePart;
				}
				if (fLDPartConnection.UId.Name == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.pn_out) {
					return OrigFldContentPartsType.Wire_outOfTheNegation;
				}
			}
			return OrigFldContentPartsType.None;
		}

		public override bool IsPinConnectable(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnectionInternalUId pinID) {
			if (pinID == null) {
				throw new System.ArgumentNullException("pinID");
			}
			// The gate pin can never be connected; every other pin is decided by the base gate.
			if (pinID.Name == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.pn_gate) {
				return false;
			}
			return base.IsPinConnectable(pinID);
		}

		public override Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces.INodeCheck GetSanityCheckForNode(Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces.ICheckImplFactory factory) {
			if (factory == null) {
				throw new System.ArgumentNullException("factory");
			}
			// The factory decides which checks apply to call box nodes.
			return factory.GetCallBoxGateChecks();
		}

		public virtual Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement GenerateCall(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPlusFragment frag, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator op, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnection con, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDReference callee, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IBlockInterfaceInfo blockBlockInterfaceInfo, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDReference iDB) {
			// A null connection yields no statement and nothing is emitted; this is checked before
			// the callee argument.
			if (con == null) {
				return null;
			}
			if (callee == null) {
				throw new System.ArgumentNullException("callee");
			}
			Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPart part = con.Part;
			int count = blockBlockInterfaceInfo.BlockParameterInfos.Count;
			// The guard keeps count + 1 in the operand loop from overflowing.
			if (count == int.MaxValue) {
				throw new GateException("paramCount is int.MaxValue");
			}
			// Negated operands are routed through compiler bits only under the old compile rules.
			bool oldCompileRules = !Net.NewCompileRules();
			System.Collections.Generic.List<Siemens.Welrator.PlcLanguages.BlockLogic.IReference> actualReferences = new System.Collections.Generic.List<Siemens.Welrator.PlcLanguages.BlockLogic.IReference>();
			Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDWire wire = part.AccessHelper.GetWire(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.pn_en);
			Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent iIdent = null;
			// When the EN wire already refers to a native ident, no shared compiler bit is
			// allocated for negated operands.
			bool wireRefersToNativeIdent = oldCompileRules && Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension.PlusGeneratorWireExtension.PlusGeneratorWireData(wire).Reference != null && Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension.PlusGeneratorWireExtension.PlusGeneratorWireData(wire).Reference.Ident is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent;
			int parameterIndex = 0;
			// Runs count + 1 times with parameterIndex going 1..count+1, so one operand past the parameter
			// count is fetched; the second loop below reads only the first count entries. Example:
			// count 3 fetches pins 1..4 and assigns parameters 1..3 from actualReferences[0..2].
			while (parameterIndex++ < count + 1) {
				Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDReference callOperandReference = GetCallOperandReference(parameterIndex, part, out var Negated, frag);
				Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident = callOperandReference?.Operand;
				Siemens.Welrator.PlcLanguages.BlockLogic.IReference actualReference = (Siemens.Welrator.PlcLanguages.BlockLogic.IReference)callOperandReference;
				// Example: with count 2 and only pin 1 negated under old rules, the shared bit is
				// allocated once, pin 1 gets its own fresh bit, and that bit is added in place of
				// pin 1's operand.
				if (Negated && oldCompileRules && ident != null) {
					if (iIdent == null && !wireRefersToNativeIdent) {
						// The shared bit is allocated and assigned (operator 15) only for the
						// first negated operand, so it is emitted at most once.
						iIdent = part.Net.TempIdentContainer.NextAvailableCompilerBit();
						frag.Generates((Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)15, con, Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension.PlusGeneratorIdentExtension.ToReference(iIdent, callOperandReference.UId));
					}
					frag.Generates((Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)3, con, callOperandReference);
					// Each negated operand gets its own fresh compiler bit. The bit receives the
					// result of operator 3 applied to the operand and is then passed as the actual
					// parameter.
					Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident2 = part.Net.TempIdentContainer.NextAvailableCompilerBit();
					frag.Generates((Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)15, con, Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension.PlusGeneratorIdentExtension.ToReference(ident2, callOperandReference.UId));
					actualReference = Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension.PlusGeneratorIdentExtension.ToReference(ident2, callOperandReference.UId);
				}
				actualReferences.Add(actualReference);
			}
			// iIdent is set only when at least one negated operand was seen and wireRefersToNativeIdent was false, so
			// this statement is emitted at most once, after all operands.
			if (iIdent != null) {
				frag.Generates((Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)2, con, iIdent);
			}
			// The call statement is created only after the operand loop and the shared-bit
			// statement, so those statements are emitted first.
			Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement plusStatement = GenerateCallStatement(frag, op, con, blockBlockInterfaceInfo, iDB?.Ident, part);
			// Operand 1 is always the callee; operand 2 is the instance data block and is set only
			// when one is given.
			plusStatement.SetOperand(1, frag.CreateMc7PlusUid(callee.UId), callee.Operand);
			if (iDB != null) {
				plusStatement.SetOperand(2, frag.CreateMc7PlusUid(iDB.UId), iDB.Operand);
			}
			// Reuses parameterIndex from 0. The post-increment makes the parameter index 1-based while actualReferences
			// stays 0-based.
			parameterIndex = 0;
			while (parameterIndex < count) {
				Siemens.Welrator.PlcLanguages.BlockLogic.IReference reference = actualReferences[parameterIndex++];
				// Operands with an ident become actual parameters, and empty ones record only the
				// formal parameter's UId, both under the same 1-based index.
				if (reference.Operand != null) {
					plusStatement.CallInfo.SetActPara(parameterIndex, reference);
				} else {
					plusStatement.CallInfo.SetFormalUId(parameterIndex, reference.UId);
				}
			}
			return plusStatement;
		}

		protected static Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement GenerateCallStatement(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPlusFragment frag, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator op, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnection con, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IBlockInterfaceInfo blockBlockInterfaceInfo, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent iDB, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPart part) {
			// Appends the statement, sets its operation and a UId derived from the part's UId,
			// then attaches the call info; GenerateCall sets callee and parameters on the result
			// afterwards.
			Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement plusStatement = frag.Compiler.AppendNewStatement();
			plusStatement.Operation = op;
			plusStatement.UId = frag.CreateMc7PlusUid(part.UId);
			InitCallInfo(con, blockBlockInterfaceInfo, iDB, part, plusStatement);
			return plusStatement;
		}

		private static void InitCallInfo(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnection con, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IBlockInterfaceInfo blockBlockInterfaceInfo, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent iDB, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPart part, Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement st) {
			// Call info takes its compile unit from the connection's net, records whether EN and
			// ENO are wired, and carries the generic interface only for instruction parts (null
			// otherwise).
			Siemens.Welrator.PlcLanguages.PLInterface.ICallInfo callInfo = st.AddCallInfo();
			callInfo.CompileUnit = con.Net.Dependency.CompileUnit;
			callInfo.BlockInterfaceInfo = blockBlockInterfaceInfo;
			callInfo.IDB = iDB;
			callInfo.ENConnected = part.AccessHelper.HasEnConnection();
			callInfo.ENOConnected = part.AccessHelper.HasEnoConnection();
			callInfo.UId = part.UId;
			callInfo.GenericInterface = part.AsInstructionPart?.GenericInterface;
		}

		public override Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator.ErrorMessage CheckNode(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDNode current) {
			if (current == null) {
				throw new System.ArgumentNullException("current");
			}
			int sonCount = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FLDNodeExtension.CountSons(current);
			Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal gateType = current.GateType;
			Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDNode son = null;
			// An instruction part whose kind is not Call is rejected first, with error 32 tied to
			// the part's UId, before any other check runs.
			if (current.Part != null && current.Part.AsInstructionPart != null && current.Part.AsInstructionPart.Kind != Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.LREFState.Call) {
				return new Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator.ErrorMessage(current.Part.UId, (string)null, 32, gateType.ToString());
			}
			// The checks run in a fixed order: node count, then sons, then types, and the first
			// error found is returned. With this gate's overrides, only CheckTypes can still
			// report an error.
			if (!NodeCountOK(current, sonCount)) {
				return new Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator.ErrorMessage((string)null, NodeErrorcode(), gateType.ToString());
			}
			Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator.ErrorMessage errorMessage = CheckSons(current, null, gateType, ref son);
			if (errorMessage != null) {
				return errorMessage;
			}
			return CheckTypes(current, null, gateType);
		}

		public override bool UpdateReferenceInformation(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPart part) {
			if (part == null) {
				throw new System.ArgumentNullException("part");
			}
			bool retVal = false;
			retVal |= base.UpdateReferenceInformation(part);
			// When the base already reports an update, the method returns at once and the code and
			// data block references are left as they are.
			if (retVal) {
				return true;
			}
			if (part is Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDCallPart fLDCallPart) {
				// The non-short-circuit |= makes both code block and data block updates run even
				// when the first reports a change.
				retVal |= UpdateReferenceInternal(fLDCallPart.CodeBlock);
				retVal |= UpdateReferenceInternal(fLDCallPart.DataBlock);
			}
			return retVal;
		}
	}
}
