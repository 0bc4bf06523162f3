/*
 * Top member of a compile interface, giving access to the contained members of one section at a
 * time.
 */
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.Safety.Tia.CompileInterface
{
	internal interface ICompileInterfaceMemberRoot : ICompileInterfaceMember
	{
		IContainedMembersBase<ICompileInterfaceMember> GetRootForSection(Section section);
	}
}
