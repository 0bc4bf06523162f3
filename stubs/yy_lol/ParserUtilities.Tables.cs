// Stand-in for the parser generator's output (Yacc++): the pieces of 004's ParserUtilities that read the STL grammar's
// generated tables, its literal token ids and its data type rule. As for the parsers' tables
// (yy_psr_awl_obj.Tables.cs), the generated tables are not in the tree, so they throw NotSupportedException as the
// engine (yy_psr_obj_small.Engine.cs) does.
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
