/*
 * Holds one immediate constant with its uid and type class; the transformers read Constant either
 * as a DB number or as a type id.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTransformer.Accesses
{
	internal class Immediate
	{
		public Immediate(int uid, TypeClass type, ulong constant)
		{
			Uid = uid;
			Type = type;
			Constant = constant;
		}
		
		public int Uid { get; set; }
		public TypeClass Type { get; set; }
		public ulong Constant { get; set; }
	}
}
