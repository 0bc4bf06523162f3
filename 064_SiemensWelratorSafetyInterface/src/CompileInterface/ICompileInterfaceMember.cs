/*
 * Declares compile interface members as a tree. Each member has children, a parent, all its
 * parents, a local position and a multi-instance parent. UDT compile interfaces share the same
 * member container and edit control contracts. A creator gets or makes members from variable
 * definitions.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.CompileInterface
{
	public interface ICompileInterfaceMember : IInterfaceMember, IContainedMembersBase<ICompileInterfaceMember>
	{
		IEnumerable<ICompileInterfaceMember> Children { get; }

		ICompileInterfaceMember MultiInstanceParent { get; } // null if member is not part of a multi instance

		/// <summary>
		/// Returns the same relation as MultiInstanceParent through an out parameter, with the bool
		/// telling whether one exists.
		/// </summary>
		bool TryGetMultiInstanceParent(out ICompileInterfaceMember multiInstanceParent);

		ICompileInterfaceMember Parent { get; }

		IEnumerable<ICompileInterfaceMember> Parents { get; }

		uint LocalPosition { get; }
	}

	public interface IUdtCompileInterface : IContainedMembersBase<ICompileInterfaceMember>, ICompileInterfaceControl
	{
		IUdt Udt{ get; }
	}

	public interface ICompileInterfaceMemberCreator
	{
		/// <summary>
		/// The name says GetOrCreate, so an existing member may be returned for a variable
		/// definition instead of a new one.
		/// </summary>
		ICompileInterfaceMember GetOrCreate(IVariableDefinition variableDefinition);
	}
}
