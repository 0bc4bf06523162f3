/*
 * Holds one direct access as a uid, a memory area and an offset; the transformers read Area and
 * Offset when they rebuild the instruction.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTransformer.Accesses
{
	internal class DirectArea
	{
		public DirectArea(int uid, Area area, uint offset)
		{
			Uid = uid;
			Area = area;
			Offset = offset;
		}
		
		public int Uid { get; set; }
		public Area Area { get; set; }
		public uint Offset { get; set; }
	}
}
