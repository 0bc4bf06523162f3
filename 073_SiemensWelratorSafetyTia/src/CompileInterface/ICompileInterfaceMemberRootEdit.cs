/*
 * Editable root: for a section it returns an ICompileInterfaceMemberEdit to which members can be
 * added.
 */
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.Safety.Tia.CompileInterface
{

	internal interface ICompileInterfaceMemberRootEdit : ICompileInterfaceMemberRoot, ICompileInterfaceMember
	{
		ICompileInterfaceMemberEdit GetSectionEdit(Section section);
	}
}
