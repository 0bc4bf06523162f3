/*
 * Holds one indirect access through a pointer given by scope and number, plus a constant offset
 * and two flags. The constructor stores each argument as given, without checks.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTransformer.Accesses
{
	internal class IndirectConst
	{
		public IndirectConst(int uid, bool typeSafeFlag, bool grantedFlag, OperandScope ptrScope, uint ptrNr, uint offset)
		{
			Uid = uid;
			TypeSafeFlag = typeSafeFlag;
			GrantedFlag = grantedFlag;
			PtrScope = ptrScope;
			PtrNr = ptrNr;
			Offset = offset;
		}
		
		public int Uid { get; set; }
		public bool TypeSafeFlag { get; set; }
		public bool GrantedFlag { get; set; }
		public OperandScope PtrScope { get; set; }
		public uint PtrNr { get; set; }
		public uint Offset { get; set; }
	}
}
