/*
 * Holds one indirect access through a pointer given by scope and number, plus a slot given by its
 * own scope, location and number, and two flags. The constructor copies every argument straight
 * into its property without checking any of them, so callers decide which combinations are
 * meaningful.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTransformer.Accesses
{
	internal class IndirectSlot
	{
		public IndirectSlot(int uid, bool typeSafeFlag, bool grantedFlag, OperandScope ptrScope, uint ptrNr, OperandScope slotScope, Location slotLocation, uint slotNr)
		{
			Uid = uid;
			TypeSafeFlag = typeSafeFlag;
			GrantedFlag = grantedFlag;
			PtrScope = ptrScope;
			PtrNr = ptrNr;
			SlotScope = slotScope;
			SlotLocation = slotLocation;
			SlotNr = slotNr;
		}
		
		public int Uid { get; set; }
		public bool TypeSafeFlag { get; set; }
		public bool GrantedFlag { get; set; }
		public OperandScope PtrScope { get; set; }
		public uint PtrNr { get; set; }
		public OperandScope SlotScope { get; set; }
		public Location SlotLocation { get; set; }
		public uint SlotNr { get; set; }
	}
}
