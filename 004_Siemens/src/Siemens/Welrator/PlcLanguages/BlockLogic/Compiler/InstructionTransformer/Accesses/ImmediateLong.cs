/*
 * Holds one immediate value stored as a byte array rather than a ulong, together with its uid and
 * type class.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTransformer.Accesses
{
	internal class ImmediateLong
	{
		public ImmediateLong(int uid, TypeClass type, byte[] bytes)
		{
			Uid = uid;
			Type = type;
			Bytes = bytes;
		}
		
		public int Uid { get; set; }
		public TypeClass Type { get; set; }
		public byte[] Bytes { get; set; }
	}
}
