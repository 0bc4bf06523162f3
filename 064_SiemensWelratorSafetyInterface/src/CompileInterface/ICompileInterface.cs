/*
 * Declares a block's compile interface: a member container with edit control that can be queried
 * by section or by name. It is tied to its offline block and carries an update number.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.CompileInterface
{
	public interface ICompileInterface : IContainedMembersBase<ICompileInterfaceMember>, ICompileInterfaceControl
	{
		bool HasSection(Section section);

		bool HasCompileInterfaceMember(string name);

		ICompileInterfaceMember GetCompileInterfaceMember(string name);

		IContainedMembersBase<ICompileInterfaceMember> GetSection(Section section);
		/// <summary>
		/// Narrows the name lookup to one section, unlike GetCompileInterfaceMember above, which
		/// takes only a name.
		/// </summary>
		ICompileInterfaceMember GetChildByNameOrDefault(string childName, Section section);

		IOfflineBlockBase Block { get; }

		long CompileInterfaceUpdateNumber { get; }
	}
}
