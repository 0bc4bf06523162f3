/*
 * Holds one native operand access given by scope, location and number, with its uid; the
 * constructor stores each argument unchanged and checks none.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTransformer.Accesses
{
	internal class Native
	{
		public Native(int uid, OperandScope scope, Location location, uint nr)
		{
			Uid = uid;
			Scope = scope;
			Location = location;
			Nr = nr;
		}
		
		public int Uid { get; set; }
		public OperandScope Scope { get; set; }
		public Location Location { get; set; }
		public uint Nr { get; set; }
	}
}
