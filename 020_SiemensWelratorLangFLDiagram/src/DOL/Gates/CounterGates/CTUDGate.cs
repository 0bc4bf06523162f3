using System;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.Utilities;
using Siemens.Welrator.Lang.BlockLogic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Compiler;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CounterGates
{
	/// <summary>
	/// Generates code for this counter box. Sons are emitted by position, and the CV connection is
	/// deferred until position 4.
	/// </summary>
	internal class CTUDGate : IECCounterGate
	{
		#region CTOR
		public CTUDGate(IFLDFamily family, GateTypeInternal type) : base(family, type)
		{

		}
		#endregion

		/// <summary>
		/// Temps from the provider are freed only after the last statement, so every instruction
		/// generated for the sons and for QU can still use them.
		/// </summary>
		public override void Parse(IFLDNode current, IFLDPlusFragment frag)
		{
			//Monitoring of values unclear, better to create Temps for the Inputs to temporally store them
			ICompilerTempIdentProvider NFs = GetNewCompilerTempIdentProvider(current.Tree.Net);

			HandleDisableEnoOnPowerline(current, frag);

			ParseSons(current, frag, NFs);

			ParseOutputPin(current, frag, PinID.Get(PinNames.QU));

			NFs.FreeUsedNatives(frag.LastStatement);
		}


		public override int NumberOfSons(int size, IFLDPartAttributes partAttributes)
		{
			// One son fewer than size; for example, size 7 gives 6 sons.
			return size - 1;
		}

		protected void ParseSons(IFLDNode current, IFLDPlusFragment frag, ICompilerTempIdentProvider NFs)
		{

			if (current == null) throw new ArgumentNullException("current");
			if (frag == null) throw new ArgumentNullException("frag");

			IFLDNode son = current.First;
			int iSon = 0;
			IFLDPartConnection outConn = current.Part.AccessHelper.GetConnection(PinNames.CV);
			while (son != null)
			{
				// Position 2 is CV. The node two to its right is the one handled as position 4.
				switch (iSon)
				{
					// The node at position 4 is parsed before CV without emitting its connection,
					// and its result is kept in a temp so CV can be generated first. If CV is not
					// code relevant, a non-leaf at position 4 is still parsed here.
					case 2: // CV, we have to wait, because there is no way to change counter instance, that is maybe expressed in CV
							//CV needs to be cached for a possible state monitoring, which is not supported in TIA

						IFLDNode rdNode = son.Right.Right;
						//Monitoring of values unclear, better to create Temps for the Inputs to temporally store them
						if (son.IsCodeRelevant())
						{
							if (rdNode.IsCodeRelevant())
							{
								ParseNormalSon(current, frag, rdNode, 4, false); // generate RD later
								if (rdNode.IsSetLeaf())
								{
									frag.Generates(PlusOperator.L, outConn, OperandSource.Wire); // we won't generate the NF below
								}
								if (son.IsCodeRelevant())
								{
									StoreResultInNF(frag, outConn, NFs);
								}
							}
							ParseNormalSon(current, frag, son, iSon, true);
						}
						else if (!rdNode.IsSetLeaf())
						{
							ParseNormalSon(current, frag, rdNode, 4, false);
						}

						break;

					// Nothing is emitted for position 3.
					case 3: // R & LD
							//CV needs to be cached for a possible state monitoring, which is not supported in TIA. The same applies to R & LD, which we need as temps for the same reason.
						break;

					// The node at position 4 was already parsed under case 2. Only the CV
					// connection is emitted here, and nothing at all when the part has no CV
					// connection.
					case 4: // finish CV
						if (outConn != null)
						{
							outConn.Generate(frag);
						}
						break;
					default:
						ParseNormalSon(current, frag, son, iSon, true); // the last son has to be generated now
						break;
				}
				son = son.Right;
				iSon++;
			}
		}

		/// <summary>
		/// Parses one son against the pin at position iSon. sonConn stays null when that pin has no
		/// connection. A non-leaf son is always parsed, but genNow decides whether its connection
		/// is emitted.
		/// </summary>
		static void ParseNormalSon(IFLDNode current, IFLDPlusFragment frag, IFLDNode son, int iSon, bool genNow)
		{
			IFLDPartConnection sonConn;
			current.Part.AccessHelper.TryGetConnection(current.PinId(iSon), out sonConn);

			if (son.IsSetLeaf())
			{
				if (son.IsCodeRelevant() && sonConn != null && genNow)
				{
					sonConn.Generate(frag); // generate the son within CU, CD, ...
				}
			}
			else
			{
				son.Gate.Parse(son, frag);
				if (sonConn != null)
				{
					if (sonConn.Wire != null)
					{
						((IPlusGeneratorWireData)sonConn.Wire.ClientData).Short = true;
					}
					if (genNow)
					{
						sonConn.Generate(frag);
					}
				}
			}
		}

		public override IFLDPartConnectionInternalUId GetPinID(TargetType targetType, int sonNumber, IFLDPartAttributes attribs)
		{
			// Position 6 maps to ENO; every other position uses the base mapping.
			if (sonNumber == 6)
				return PinID.Get(PinNames.ENO);

			return base.GetPinID(targetType, sonNumber, attribs);
		}

		public override int NoOfNodes(IFLDPartAttributes partAttributes)
		{
			// 9 nodes when ENO is set to true, otherwise 7. An unset ENO counts as off.
			return partAttributes.ENO.HasValue && partAttributes.ENO.Value ? 9 : 7;
		}

		/// <summary>
		/// With no wire on the line out, the debug RLO reads the up-counter Q member of the counter
		/// instance.
		/// </summary>
		protected override void CreateDebugInfoForUnconnectedLineOut(IFLDPartConnection lineOutConnection, IFLDPlusFragment frag)
		{
			IIdent counterInstance = GetCounterInstanceReference(lineOutConnection.Part).Ident;

			frag.DebugRlo = frag.DebugInfo.ReadMember(counterInstance, TypeClass.BOOL, lineOutConnection.Part.Net.Dependency.IdentInfo.sIECCounterQ_Up);
			//Diese Stelle muss gesetzt werden, sonnst erfolgt keine Compilermeldung in EfiCide
			frag.DebugRlo.Attach(lineOutConnection.Part);
		}
	}
}
