/*
 * Runs the syntax checks that fit the network's programming language and logs an error against the
 * part or wire at fault. CheckNetBasedOnLanguage picks a fixed order of checks for each language,
 * and most of them run only when their bit is set in the ChecksFlags mask. The ZI-order,
 * connection-kind and LAD tab checks run without a flag. The tab and ZI-order checks share a tree
 * that GetOrCreateCheckTree reuses from the net or builds on demand, and both return early once
 * the error log holds any error, so they must stay after the flag-gated checks.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.Checkers;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.Common;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.PowerlineToTabToOr;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Config;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.FLDResources;
using Siemens.Welrator.Lang.FLDiagram.UnitCompiler;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.Exceptions;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.ConnectionKindCheck;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ConnectionKind;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using FLDInterface = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck
{
	internal partial class FldNetCheck : NetCheckBase, IFLDNetCheck, INetCheckForFLDPossiblePinTypes
	{
		/// <summary>
		/// Each language branch runs CheckForTargetParts first and then tests its flags in a fixed
		/// order. FBD/PFBD adds the alternative-path, contact-family and NOT-gate checks. LAD/PLAD
		/// instead forbids NOT on the power line, AND and XOR gates, and adds the bridge and
		/// negation-in-OR checks. Only these two full branches end with the ZI-order and
		/// connection-kind checks.
		/// </summary>
		private void CheckNetBasedOnLanguage(ChecksFlags checks)
		{
			switch (Net.Language)
			{
			// A language that no case lists returns at once, so not even the target-part check
			// runs for it.
			default:
				return;
			case ProgrammingLanguage.FBD:
			case ProgrammingLanguage.PFBD:
				CheckForTargetParts();
				if ((checks & ChecksFlags.MidlineCoil) != 0)
				{
					CheckMidlineCoil();
				}
				if ((checks & ChecksFlags.NoOpenbranch) != 0)
				{
					CheckWireForOpenbranch(Net.Language);
				}
				if ((checks & ChecksFlags.CoherentNet) != 0)
				{
					CheckCoherentNet(IsPlusTarget, Net.Language);
				}
				// The parameterless CheckWireForOpenbranch is a different overload from the one
				// gated by NoOpenbranch, and the alternative-path check runs only when it returns
				// false; the bool that AlternativePathes returns is discarded.
				if ((checks & ChecksFlags.AlternativePath) != 0 && !CheckWireForOpenbranch())
				{
					this.AlternativePathes();
				}
				if ((checks & ChecksFlags.NoFeedBack) != 0)
				{
					CheckNoFeedback(m_LanguageString);
				}
				if ((checks & ChecksFlags.BoolWire) != 0)
				{
					CheckBoolConnection(canShortWireNonBool: true);
				}
				if ((checks & ChecksFlags.DesignedWire) != 0)
				{
					CheckDesignedWire(BlockLogicError.DesignedWire);
				}
				if ((checks & ChecksFlags.NoFamilyContact) != 0)
				{
					CheckNoFamilyType(FLDInterface.FamilyType.Contact, BlockLogicError.NoFamilyContactExists, m_LanguageString);
				}
				if ((checks & ChecksFlags.NoGateNot) != 0)
				{
					CheckNoGateExists(GateTypeInternal.Not, BlockLogicError.NoNotExists, m_LanguageString);
				}
				if ((checks & ChecksFlags.Connectivity) != 0)
				{
					CheckConnectivity();
				}
				if ((checks & ChecksFlags.JumpRet) != 0)
				{
					CheckJumps();
				}
				// These run whatever the flags are. The ZI-order check skips itself when an
				// earlier check has logged an error, while the connection-kind check always runs.
				CheckZIOrderOfParts();
				CheckConnectionKindInNet();
				return;
			case ProgrammingLanguage.LAD:
			case ProgrammingLanguage.PLAD:
				CheckForTargetParts();
				if ((checks & ChecksFlags.MidlineCoil) != 0)
				{
					CheckMidlineCoil();
				}
				if ((checks & ChecksFlags.NoOpenbranch) != 0)
				{
					CheckWireForOpenbranch(Net.Language);
				}
				if ((checks & ChecksFlags.CoherentNet) != 0)
				{
					CheckCoherentNet(IsPlusTarget, Net.Language);
				}
				if ((checks & ChecksFlags.NoFeedBack) != 0)
				{
					CheckNoFeedback(m_LanguageString);
				}
				if ((checks & ChecksFlags.BoolWire) != 0)
				{
					CheckBoolConnection(canShortWireNonBool: true);
				}
				if ((checks & ChecksFlags.DesignedWire) != 0)
				{
					CheckDesignedWire(BlockLogicError.DesignedWire);
				}
				if ((checks & ChecksFlags.NoGateNotOnPowerLine) != 0)
				{
					// LAD uses the overload with gateNotOnPowerline: true and its own error code,
					// in place of the plain NoGateNot check that FBD uses.
					CheckNoGateExists(GateTypeInternal.Not, gateNotOnPowerline: true, BlockLogicError.NoNotOnPowerLine, m_LanguageString);
				}
				if ((checks & ChecksFlags.NoGateAnd) != 0)
				{
					CheckNoGateExists(GateTypeInternal.A, BlockLogicError.NoAndExists, m_LanguageString);
				}
				if ((checks & ChecksFlags.NoGateXor) != 0)
				{
					CheckNoGateExists(GateTypeInternal.X, BlockLogicError.NoXorExists, m_LanguageString);
				}
				if ((checks & ChecksFlags.Connectivity) != 0)
				{
					CheckConnectivity();
				}
				if ((checks & ChecksFlags.NoBridge) != 0)
				{
					CheckNoBridge(IsPlusTarget, m_LanguageString);
				}
				if ((checks & ChecksFlags.JumpRet) != 0)
				{
					CheckJumps();
				}
				if ((checks & ChecksFlags.NegationWithinOrBranch) != 0)
				{
					CheckNegationInOrBranch();
				}
				// The tab check comes before the ZI-order check, and each returns early on a
				// non-empty error log, so an error found by the tab check also stops the ZI-order
				// check.
				CheckForTABBetweenPowerlineAndO();
				CheckZIOrderOfParts();
				CheckConnectionKindInNet();
				return;
			// TL_GT repeats the FBD flag checks up to Connectivity but has no jump, ZI-order or
			// connection-kind checks; break here ends the method just as return does.
			case ProgrammingLanguage.TL_GT:
				CheckForTargetParts();
				if ((checks & ChecksFlags.MidlineCoil) != 0)
				{
					CheckMidlineCoil();
				}
				if ((checks & ChecksFlags.NoOpenbranch) != 0)
				{
					CheckWireForOpenbranch(Net.Language);
				}
				if ((checks & ChecksFlags.CoherentNet) != 0)
				{
					CheckCoherentNet(IsPlusTarget, Net.Language);
				}
				if ((checks & ChecksFlags.AlternativePath) != 0 && !CheckWireForOpenbranch())
				{
					this.AlternativePathes();
				}
				if ((checks & ChecksFlags.NoFeedBack) != 0)
				{
					CheckNoFeedback(m_LanguageString);
				}
				if ((checks & ChecksFlags.BoolWire) != 0)
				{
					CheckBoolConnection(canShortWireNonBool: true);
				}
				if ((checks & ChecksFlags.DesignedWire) != 0)
				{
					CheckDesignedWire(BlockLogicError.DesignedWire);
				}
				if ((checks & ChecksFlags.NoFamilyContact) != 0)
				{
					CheckNoFamilyType(FLDInterface.FamilyType.Contact, BlockLogicError.NoFamilyContactExists, m_LanguageString);
				}
				if ((checks & ChecksFlags.NoGateNot) != 0)
				{
					CheckNoGateExists(GateTypeInternal.Not, BlockLogicError.NoNotExists, m_LanguageString);
				}
				if ((checks & ChecksFlags.Connectivity) != 0)
				{
					CheckConnectivity();
				}
				break;
			// TL_LAD repeats the LAD flag checks up to Connectivity, without the bridge, jump,
			// negation, tab, ZI-order or connection-kind checks.
			case ProgrammingLanguage.TL_LAD:
				CheckForTargetParts();
				if ((checks & ChecksFlags.MidlineCoil) != 0)
				{
					CheckMidlineCoil();
				}
				if ((checks & ChecksFlags.NoOpenbranch) != 0)
				{
					CheckWireForOpenbranch(Net.Language);
				}
				if ((checks & ChecksFlags.CoherentNet) != 0)
				{
					CheckCoherentNet(IsPlusTarget, Net.Language);
				}
				if ((checks & ChecksFlags.NoFeedBack) != 0)
				{
					CheckNoFeedback(m_LanguageString);
				}
				if ((checks & ChecksFlags.BoolWire) != 0)
				{
					CheckBoolConnection(canShortWireNonBool: true);
				}
				if ((checks & ChecksFlags.DesignedWire) != 0)
				{
					CheckDesignedWire(BlockLogicError.DesignedWire);
				}
				if ((checks & ChecksFlags.NoGateNotOnPowerLine) != 0)
				{
					CheckNoGateExists(GateTypeInternal.Not, gateNotOnPowerline: true, BlockLogicError.NoNotOnPowerLine, m_LanguageString);
				}
				if ((checks & ChecksFlags.NoGateAnd) != 0)
				{
					CheckNoGateExists(GateTypeInternal.A, BlockLogicError.NoAndExists, m_LanguageString);
				}
				if ((checks & ChecksFlags.NoGateXor) != 0)
				{
					CheckNoGateExists(GateTypeInternal.X, BlockLogicError.NoXorExists, m_LanguageString);
				}
				if ((checks & ChecksFlags.Connectivity) != 0)
				{
					CheckConnectivity();
				}
				break;
			}
		}

		/// <summary>
		/// Runs only while the error log is still empty, and builds the tree only when
		/// CheckRequired says the net needs this check; ziRefPartUid is not used afterwards.
		/// </summary>
		private void CheckForTABBetweenPowerlineAndO()
		{
			if (NetCheckErrorLogger.ErrorLogContainsError())
			{
				return;
			}
			CheckForTabBetweenPowerlineAndOr checkForTabBetweenPowerlineAndOr = new CheckForTabBetweenPowerlineAndOr();
			if (checkForTabBetweenPowerlineAndOr.CheckRequired(Net))
			{
				IFLDTree checkTree = GetOrCreateCheckTree();
				int partUid;
				int ziRefPartUid;
				// A null tree means the conversion failed or threw, and this check is then
				// skipped. The error is logged against partUid when RunCheck finds a tab (Failed).
				if (checkTree != null && checkForTabBetweenPowerlineAndOr.RunCheck(checkTree, out partUid, out ziRefPartUid) == TabBetweenPowerlineAndOrResult.Failed)
				{
					NetCheckErrorLogger.GenerateError(partUid, BlockLogicError.FldTabToOrInPowerline);
				}
			}
		}

		/// <summary>
		/// FixZIOrderIfPossible is false, so the check only reports a mismatch and does not change
		/// the net.
		/// </summary>
		private void CheckZIOrderOfParts()
		{
			if (NetCheckErrorLogger.ErrorLogContainsError())
			{
				return;
			}
			IFLDTree checkTree = GetOrCreateCheckTree();
			if (checkTree == null)
			{
				return;
			}
			IZICheckResult ziCheckResult = ZIOrderCheck.RunZIOrderCheck(new ZIOrderDependency(Net, checkTree)
			{
				FixZIOrderIfPossible = false
			});
			if (ziCheckResult.Error)
			{
				// The error goes to the first UId found in this order: parts in a different rung,
				// parts that don't match what is expected, wires that don't match the current
				// order, then wires that don't match the expected order. For example, with no part
				// in a different rung and part 17 as the first expected mismatch, uid is 17. When
				// all four lists are empty, FirstOrDefault gives 0.
				int uid = ziCheckResult.PartInDifferentRung.Select((IFLDPart a) => a.UId)
					.Concat(ziCheckResult.PartMismatchesAgainstExpected.Select((IFLDPart a) => a.UId))
					.Concat(ziCheckResult.WireMismatchesAgainstCurrent.Select((IFLDWire a) => a.UId))
					.Concat(ziCheckResult.WireMismatchesAgainstExpected.Select((IFLDWire a) => a.UId))
					.FirstOrDefault();
				NetCheckErrorLogger.GenerateError(uid, BlockLogicError.FixZIOrderGenericError);
			}
		}

		private void CheckConnectionKindInNet()
		{
			// The value is always true, so any timer or counter connection that reaches the
			// exemption below is accepted.
			bool isConnectionAtPowerlineAllowedForOpcode = true;
			ICheckConnectionKindResult checkConnectionKindResult = CheckConnectionKind.RunCheck(Net, false);
			// A null list and an empty list both end the check here.
			if (!(checkConnectionKindResult.InvalidConnections?.Count > 0))
			{
				return;
			}
			foreach (IFLDPartConnection con in checkConnectionKindResult.InvalidConnections)
			{
				// flag becomes true when this connection should get no new error. That is the case
				// when its part, its wire, or the first other part on the same wire already has an
				// error message, or when the exemption below applies.
				bool flag = false;
				if (!flag && con?.Part != null)
				{
					flag |= NetCheckErrorLogger.CheckForUidErrorMessage(con.Part.UId);
				}
				if (!flag && con?.Wire != null)
				{
					flag |= NetCheckErrorLogger.CheckForUidErrorMessage(con.Wire.UId);
				}
				if (!flag)
				{
					// The other end is the part of the first connection on the wire other than con
					// itself; each step is null-guarded, so a missing link leaves otherPart null.
					IFLDPart otherPart = con?.Wire?.AccessHelper?.GetPartConnections()?.Where((IFLDPartConnection a) => a != con)?.Select((IFLDPartConnection a) => a?.Part)?.FirstOrDefault();
					flag |= otherPart != null && NetCheckErrorLogger.CheckForUidErrorMessage(otherPart.UId);
				}
				// The timer/counter exemption is tried only when other errors are already logged
				// and none of them touches this connection.
				if (!flag && NetCheckErrorLogger.ErrorLogContainsError())
				{
					// ToUpperInvariant makes the name match case-insensitive. For example, a part
					// named "ton" counts as an IEC timer even if its family type says otherwise.
					string gateName = con?.Part?.GateName?.ToUpperInvariant();
					DOLPrivate.FLDInterface.FamilyType familyType = con?.Part?.GateFacade?.FamilyFacade?.FamilyType ?? DOLPrivate.FLDInterface.FamilyType.Undef;
					if (gateName == "TP" || gateName == "TON" || gateName == "TOFF" || gateName == "TONR")
					{
						familyType = FLDInterface.FamilyType.IecTimer;
					}
					else if (gateName == "CTU" || gateName == "CTD" || gateName == "CTUD")
					{
						familyType = FLDInterface.FamilyType.IecCounter;
					}
					if (familyType == FLDInterface.FamilyType.IecTimer || familyType == FLDInterface.FamilyType.IecCounter)
					{
						flag |= isConnectionAtPowerlineAllowedForOpcode;
					}
				}
				if (!flag)
				{
					// The error is attached to the wire's UId when the connection has a wire and
					// to the part's UId otherwise; without a wire, the wire text argument is null.
					NetCheckErrorLogger.GenerateError(con.Wire?.UId ?? con.Part.UId, BlockLogicError.FLD_INVALID_CONNECTION_KIND, con.Wire?.UId.ToString(), con.Part.UId.ToString(), con.XMLKey);
				}
			}
		}

		/// <summary>
		/// Runs only when flooding is not allowed. The error goes to partUID when it is
		/// non-negative, else to the first wire in Net.Wires, else to 0. For example, partUID -1
		/// with a first wire of UId 5 gives 5. It uses the same error code as the tab check.
		/// </summary>
		private void CheckForEncapsulatedPowerFlow()
		{
			if (!FLDUnitCompilerImplHelper.FloodingAllowed && new PowerFlowCheck(Net).CheckForEncapsulatedPowerFlow(out var partUID))
			{
				int uid = 0;
				if (partUID >= 0)
				{
					uid = partUID;
				}
				else if (Net.Wires != null && Net.Wires.Values.FirstOrDefault() != null)
				{
					uid = Net.Wires.Values.First().UId;
				}
				NetCheckErrorLogger.GenerateError(uid, BlockLogicError.FldTabToOrInPowerline);
			}
		}

		/// <summary>
		/// Reuses Net.Tree when it is an IFLDFldToTree. Otherwise it builds a new tree with
		/// ToTree(true, true, IsPlusTarget) and returns null when ToTree returns false. A
		/// NetException logs FldNetCheckFail against UId 0 and returns null; other exceptions are
		/// not caught here.
		/// </summary>
		private IFLDFldToTree GetOrCreateCheckTree()
		{
			try
			{
				IFLDFldToTree fldToTree = Net.Tree as IFLDFldToTree;
				if (fldToTree == null)
				{
					fldToTree = Net.AccessHelper.GetNewFldToTree();
					if (!fldToTree.ToTree(true, true, IsPlusTarget))
					{
						fldToTree = null;
					}
				}
				return fldToTree;
			}
			catch (NetException)
			{
				NetCheckErrorLogger.GenerateError(0, BlockLogicError.FldNetCheckFail);
			}
			return null;
		}

		/// <summary>
		/// Returns the result of a fresh AlternativePathes check on Net, which is given the
		/// language string.
		/// </summary>
		private bool AlternativePathes()
		{
			return new AlternativePathes(Net).RunCheck(m_LanguageString);
		}

		/// <summary>
		/// IsPlusTarget decides which of the two part checks runs; only one of them runs per call.
		/// </summary>
		private void CheckForTargetParts()
		{
			if (IsPlusTarget)
			{
				CheckForPlusTargetParts();
			}
			else
			{
				CheckForClassicTargetParts();
			}
		}

		private void CheckForPlusTargetParts()
		{
			// Each part in Net.Parts is checked on its own, in the dictionary's order of values.
			foreach (IFLDPart value in Net.Parts.Values)
			{
				CheckForPlusTargetPart(value);
			}
		}
	}
}
