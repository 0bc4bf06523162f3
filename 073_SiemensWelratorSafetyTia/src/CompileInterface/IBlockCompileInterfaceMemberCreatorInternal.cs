/*
 * An internal member creator bound to one offline block, which it exposes.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.CompileInterface
{
	internal interface IBlockCompileInterfaceMemberCreatorInternal : ICompileInterfaceMemberCreatorInternal
	{
		IOfflineBlockBase Block { get; }
	}
}
