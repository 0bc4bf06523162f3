// The pieces of ParserUtilities that read the STL grammar's generated tables: its literal token ids and its data type
// rule. The parser generator's output is not in the tree (stubs/yy_lol stands in for it), so, as its engine
// (yy_psr_obj_small.Engine.cs) does, they throw NotSupportedException.
using System;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	public sealed partial class ParserUtilities
	{
		internal static TypeClass ParserLiteral2DataType(int parserLit)
		{
			throw new NotSupportedException("the STL grammar's generated literal ids are not in the tree");
		}

		internal static bool ParseDataType(string pattern, out Siemens.Welrator.PlcLanguages.PLInterface.TokenInfo[] tokenInfos)
		{
			throw new NotSupportedException("the STL grammar's generated tables are not in the tree");
		}
	}
}
