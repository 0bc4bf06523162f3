using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Compiler.Classic;
using Siemens.Welrator.Safety.Interface;
using System;

namespace Siemens.Welrator.Safety.Compiler.PrintData
{
	internal class FailsafePrintParamGlobDB : IFailsafePrintParamGlobDB
	{
		private Classic.IClassicCompileFactory CompileFactory
		{
			get;
		}

		internal FailsafePrintParamGlobDB(IFailsafeBlockListElement block, IClassicCompileFactory compileFactory)
		{
			this.CompileFactory = compileFactory;
			Block = block;
		}

		public IFailsafeBlockListElement Block
		{
			get;
		}

	    /// <summary>
        /// Returns the access in absolute address of a variable within a DB. 
        /// </summary>
        /// <param name="symbolicName">Name of the variable.</param>
        /// <returns>False, in any error case, otherwise true.</returns>
		private Boolean GetParamTypeAndOffset(string symbolicName, out uint offset, out TypeClass type)
		{
			offset = 0;
			type = TypeClass.Undefined;
			// Both helpers come from separate CreateClassicBlockHelper calls. Only the member view
			// is checked for null before the data view is used.
			IMemberView view = CompileFactory.CreateClassicBlockHelper().GetMemberView(Block.FomBlock);
			IMemberDataView dataView = CompileFactory.CreateClassicBlockHelper().CreateDataView(Block.FomBlock);
			if (view != null)
			{
				// The lookup in data view
				var accPath = new AccessPathPart[] { new AccessPathPart(symbolicName) };
				var lookupResult = dataView.Lookup(accPath);
				if (lookupResult.State == AccessLookupResult.Ok)
				{
					var member = lookupResult.Member;
					if (member != null)
					{
						uint parameterBitOffset;
						uint parameterRelativeBitOffset;
						CompileFactory.CreateClassicBlockHelper().CalculateOffsets(member, out parameterBitOffset, out parameterRelativeBitOffset);
						// The result is the bit position of the start of the member: the offset of
						// its outermost level plus its offset within that level. For example, a
						// member at bit 8 of a structure at bit 80 gives 88.
						offset = parameterBitOffset + parameterRelativeBitOffset;
						type = member.TypeData.OperandType;
						return true;
					}
				}
			}
			return false;
		}

		public bool GetParamInfo(String symbolicName, out String absoluteName)
		{
			absoluteName = String.Empty;

			uint offset;
			TypeClass type;

			// A missing block gives false and an empty name. An unresolved symbol also gives
			// false with an empty name.
			if (this.Block?.Block == null)
			{
				return false;
			}

			if (GetParamTypeAndOffset(symbolicName, out offset, out type))
			{
				// For example, an offset of 89 bits gives byte 11 and bit 1, which prints as
				// DB1.DBX11.1 in DB1.
				uint byteOffset = offset / 8;
				uint bitOffset = offset % 8;

				Int32 blockNo = Block.FomBlock.BlockNumber;

				//[DB<nr>.]DX<byteoffset>.<bitoffset>    Sample without opional parameter: DBX11.0 
				//                                       Sample with optional parameter: DB1.DBX11.0 

				//[DB<nr>.]DB<byteoffset> Sample without opional parameter: DBB11
				//                        Sample with optional parameter: DB1.DBB11
				absoluteName = String.Format("DB{0}.DB", blockNo);

				switch (type)
				{
					case TypeClass.eBool:
						absoluteName = absoluteName + String.Format("X{0}.{1}", byteOffset, bitOffset);
						break;
					case TypeClass.eByte:
					case TypeClass.eChar:
						absoluteName = absoluteName + String.Format("B{0}", byteOffset);
						break;
					case TypeClass.eWord:
					case TypeClass.eInt:
						absoluteName = absoluteName + String.Format("W{0}", byteOffset);
						break;
					case TypeClass.eDWord:
					case TypeClass.eDInt:
					case TypeClass.eReal:
						absoluteName = absoluteName + String.Format("D{0}", byteOffset);
						break;
					case TypeClass.ePointer:
						// The pointer form wraps the whole prefix, which gives for example
						// "P#DB1.DBX11.0". The bit is always printed as 0.
						absoluteName = String.Format("P#{0}X{1}.0", absoluteName, byteOffset);
						break;
					default:
						//Datentyp	Speicherplatzbedarf Zahlenbereich	Beispiele
						//BOOL			1Bit				TRUE(1) or FALSE(0)
						//BYTE			8Bit				B#16#0 to B#16#FF	B#16#23, B#16#67, B#16#89
						//WORD			16Bit				W#16#0 to W#16#FFFFA	W#16 #1234, W#16 #F 0 2B
						//DWORD			32Bit				DW#16#0 to DW#16#FFFFFFFF	DW#16 #12345678
						//CHAR			8Bit				Any supported character set (e.g. ANSI, ASCII, ISO,...) in accordance with IEC 1131-3	'E', '+'
						//INT			16Bit				-32768 to 32767	-23, 365, 0, 32767
						//DINT			32Bit				L#-2147483648 to L#2147483647 L#-34, L#2789, L#0, L#2147483647
						//REAL			32Bit				IEEE range + / -3.402823E+38	3, 2, 12.333, -87.11e-6
						//POINTER		6Byte				P#M0.0 to P#M65535.7 P#M2.0 P#W3, P#A0.0 P#DB1.DBX0.0
						return false;
				}
				return true;
			}
			return false;
		}
	}

}
