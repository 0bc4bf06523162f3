/*
 * Declares conversions between interface member views. The Resolve overloads take a member to wire
 * plus a target, either a member container or an offline block, and return a member of the
 * target's type T. Their skip and parent-name-converter arguments shape that lookup. UnResolve
 * maps members the other way. ResolveDataMember and ResolveCompileMember turn a generic interface
 * member into an IFDataMember or an ICompileInterfaceMember. Find and
 * TryResolveCompileInterfaceMember search an existing member set.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using System;

namespace Siemens.Welrator.Safety.Interface.Common
{
	public interface IDataMemberResolver
	{
		T Resolve<T>(IContainedMembersBase<T> interfaceBase, IInterfaceMember dataMemberToWire) where T:IInterfaceMember;
		
		T Resolve<T>(IContainedMembersBase<T> interfaceBase, IInterfaceMember dataMemberToWire, int skipParents) where T:IInterfaceMember;
		
		/// <summary>
		/// skipParents defaults to 0, so a call that passes only the converter behaves as if 0 were
		/// given.
		/// </summary>
		T Resolve<T>(IContainedMembersBase<T> interfaceBase, IInterfaceMember dataMemberToWire, Func<string,string> parentNameConverter, int skipParents = 0) where T:IInterfaceMember;
		
		T Resolve<T>(IOfflineBlockBase fBlock, T dataMemberToWire, int skipParent) where T : IInterfaceMember;
		
		T Resolve<T>(IOfflineBlockBase fBlock, T dataMemberToWire) where T : IInterfaceMember;

		T UnResolve<T>(T dataMember) where T : class, IInterfaceMember;
		/// <summary>
		/// T1 appears only in the return type, so the compiler cannot infer it from the argument,
		/// and callers must write both type arguments. Both must be reference types.
		/// </summary>
		T1 UnResolve<T1, T2>(T2 dataMember) where T1: class, IInterfaceMember where T2: class, IInterfaceMember;

		IFDataMember ResolveDataMember(IInterfaceMember interfaceMember);

		ICompileInterfaceMember ResolveCompileMember(IInterfaceMember interfaceMember);

		IContainedMembersBase<IFDataMember> ResolveDataMemberSource(IContainedMembersBase<IInterfaceMember> sourceMembers);
		
		/// <summary>
		/// Uses the Try pattern: the bool reports success and the member comes back through the out
		/// parameter.
		/// </summary>
		bool TryResolveCompileInterfaceMember(IContainedMembersBase<ICompileInterfaceMember> compileInterface, string dataMemberFullQualifiedName, out ICompileInterfaceMember resolvedMember);

		T Find<T>(IContainedMembersBase<T> interfaceBase, IInterfaceMember baseMember) where T : IInterfaceMember;
	}
}
