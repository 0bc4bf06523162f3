/*
 * Holds one direct data block access as a uid, an area, a DB number and an offset; the
 * transformers look up a signature index from DbNr.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTransformer.Accesses
{
	internal class DirectDb
	{
		public DirectDb(int uid, Area area, int dbNr, uint offset)
		{
			Uid = uid;
			Area = area;
			DbNr = dbNr;
			Offset = offset;
		}
		
		public int Uid { get; set; }
		public Area Area { get; set; }
		public int DbNr { get; set; }
		public uint Offset { get; set; }
	}
}
