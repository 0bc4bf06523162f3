/*
 * Pairs the compile-interface members for a data block number and its base bit offset. The pair is
 * immutable after construction.
 */
using Siemens.Welrator.Safety.Interface.CompileInterface;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded.Factory
{
	internal class GctxMembers
	{
		public GctxMembers(ICompileInterfaceMember dbNumberMember,
			ICompileInterfaceMember baseBitOffsetMember)
		{
			DbNumberMember = dbNumberMember;
			BaseBitOffsetMember = baseBitOffsetMember;
		}

		public ICompileInterfaceMember DbNumberMember { get; }
		public ICompileInterfaceMember BaseBitOffsetMember { get; }
	}
}
