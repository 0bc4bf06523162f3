// Stand-in for the parser generator's runtime (Yacc++): the table interpreter of the "small" table format. It throws
// NotSupportedException because the generated STL grammar tables are not in the tree, so there is nothing to interpret.
using System;

namespace yy_lol
{
	public abstract partial class yy_psr_obj_small
	{
		public override void yy_psr_engine()
		{
			throw new NotSupportedException("The STL grammar tables of the parser generator are not available.");
		}
	}
}
