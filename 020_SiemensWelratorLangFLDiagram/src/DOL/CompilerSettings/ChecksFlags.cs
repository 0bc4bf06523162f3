/*
 * Lists the checks a net compile can run as bit flags, so several combine in one value by bitwise
 * OR.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings
{
	[Flags]
	public enum ChecksFlags
	{
		None = 0,
		WireType = 1,
		CoherentNet = 2,
		AlternativePath = 4,
		NoFeedBack = 8,
		BoolWire = 16,
		DesignedWire = 32,
		NoFamilyContact = 64,
		NoGateNot = 128,
		NoGateNotOnPowerLine = 256,
		NoGateAnd = 512,
		PowerLine = 1024,
		NoBridge = 2048,
		NegatedWire = 4096,
		NoOpenbranch = 8192,
		ReferenceType = 16384,
		OperandNegation = 32768,
		ExistFreeBit = 65536,
		Connectivity = 131072,
		MidlineCoil = 262144,
		NoGateXor = 524288,
		JumpRet = 1048576,
		NegationWithinOrBranch = 2097152,

		// What GetChecksFlags gives when the net's compiler settings hold no checks flags.
		INVALID_FLAG = None,

		/// <summary>
		/// NegationWithinOrBranch is 2097152 (bit 21); doubling and subtracting one gives 4194303,
		/// every bit from 0 to 21, and masking out NoFeedBack (8) leaves 4194295. A flag added
		/// above bit 21 is left out unless this expression changes.
		/// </summary>
		EnableAllCheck_Classic = (NegationWithinOrBranch * 2 - 1) & ~NoFeedBack

	} // enum ChecksFlags
} // Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings
