/*
 * Maps an interface member found in one view of a block or UDT to the matching member in another
 * view, such as between a compile interface and a block interface. Resolve walks the member's
 * Parents in reverse order, doing one Find per parent, and then finds the member itself in the
 * last container reached. Find matches by name or, for array elements, by the last array index.
 * PickBlockResolver chooses the block interface when the target type is an IFDataMember and the
 * compile interface otherwise. UnResolve chooses the starting block: a multiinstance's block, the
 * function block behind an instance data block, or the member's own block.
 */
namespace Siemens.Welrator.Safety.Interface.Common
{
	using System;
	using System.Linq;
	using FOM;
	using CompileInterface;

	public class DataMemberResolver : IDataMemberResolver
	{
		/// <summary>
		/// Resolves into the same member kind as the input.
		/// </summary>
		public T UnResolve<T>(T dataMember)
			where T : class, IInterfaceMember
		{
			return UnResolve<T, T>(dataMember);
		}

		public T1 UnResolve<T1, T2>(T2 dataMember)
			where T1 : class, IInterfaceMember
			where T2 : class, IInterfaceMember
		{
			// when unresolving multiinstance wire, we need to determine how many parents we should skip
			// because our wire would contain the multiinstance fbd block name.
			int combinedMultiInstanceParentIndex = 0;
			// After the loop this holds the number of parents, so the skip count below is that
			// total minus the multiinstance's index.
			int currentParentIndex = 0;

			IInterfaceMember multiInstance = null;
			foreach (var parent in dataMember.Parents)
			{
				// Only the first multiinstance met in Parents order is used. Given Parents [S, MI,
				// X], MI is at index 1 and the skip is 3 - 1 = 2. The reversed list [X, MI, S]
				// becomes [S], so S and then the member are looked up inside MI's block.
				if (multiInstance == null && parent.AreYouA(DataMemberContext.MultiInstance))
				{
					combinedMultiInstanceParentIndex = currentParentIndex;
					multiInstance = parent;
				}
				currentParentIndex++;
			}

			if(multiInstance != null)
			{
				return 
					Resolve(
						PickBlockResolver<T1>(multiInstance.MultiInstanceBlock), 
						dataMember,
						currentParentIndex - combinedMultiInstanceParentIndex);
			}

			var dataMemberSource = dataMember.Block as IFInstanceDataBlock;
			if(dataMemberSource != null)
			{
				return
					Resolve(
						PickBlockResolver<T1>(dataMemberSource.FunctionBlock),
						dataMember);
			}

			// A member that already is a T1 is returned as is, without any lookup.
			var matchingSourceMember = dataMember as T1;
			if (matchingSourceMember == null)
			{
				matchingSourceMember = Resolve(PickBlockResolver<T1>(dataMember.Block), dataMember);
			}

			return matchingSourceMember;
		}

		public IFDataMember ResolveDataMember(IInterfaceMember interfaceMember)
		{
			if(interfaceMember == null)
			{
				throw new ArgumentNullException("interfaceMember");
			}

			var asDataMember = interfaceMember as IFDataMember;
			if(asDataMember != null)
			{
				return asDataMember;
			}

			IContainedMembers members;
			IUdt udt;
			// The member's own block comes first, then a UDT from the related type interface, then
			// the member's own UDT.
			if (interfaceMember.HasBlock)
			{
				members = interfaceMember.Block.BlockInterface;
			}
			else if (interfaceMember.TryGetUdtFromRelatedTypeInterface(out udt))
			{
				members = udt.TypeInterface;
			}
			else if (interfaceMember.IsUdt)
			{
				members = interfaceMember.Udt.TypeInterface;
			}
			else
			{
				throw new FailsafeException("could not determine contained members for compile interface member");
			}

			return Resolve(members, interfaceMember);
		}

		public ICompileInterfaceMember ResolveCompileMember(IInterfaceMember interfaceMember)
		{
			if(interfaceMember == null)
			{
				throw new ArgumentNullException("interfaceMember");
			}

			var asCompileMember = interfaceMember as ICompileInterfaceMember;
			if(asCompileMember != null)
			{
				return asCompileMember;
			}

			IContainedMembersBase<ICompileInterfaceMember> members;
			IUdt udt;
			// Unlike ResolveDataMember, the member's own UDT is checked before the related-type
			// UDT.
			if (interfaceMember.HasBlock)
			{
				members = interfaceMember.Block.CompileInterface;
			}
			else if (interfaceMember.IsUdt)
			{
				members = interfaceMember.Udt.UdtCompileInterface;
			}
			else if (interfaceMember.TryGetUdtFromRelatedTypeInterface(out udt))
			{
				members = udt.UdtCompileInterface;
			}
			else
			{
				throw new FailsafeException("could not determine contained members for compile interface member");
			}

			return Resolve(members, interfaceMember);
		}

		public T Resolve<T>(IContainedMembersBase<T> interfaceBase, IInterfaceMember dataMemberToWire)
			where T : IInterfaceMember
		{
			return this.Resolve(interfaceBase, dataMemberToWire, 0);
		}

		public T Resolve<T>(IContainedMembersBase<T> interfaceBase, IInterfaceMember dataMemberToWire, int skipParents)
			where T : IInterfaceMember
		{
			if (dataMemberToWire == null)
			{
				throw new ArgumentNullException("dataMemberToWire");
			}

			// Skipping parents removes the outer levels of the path, for example those already
			// covered by a multiinstance's block.
			foreach (var parent in dataMemberToWire.Parents.Reverse().Skip(skipParents))
			{
				// Each found parent must itself be a container of T, otherwise the cast throws
				// InvalidCastException.
				interfaceBase = (IContainedMembersBase<T>)this.Find(interfaceBase, parent);
			}

			return this.Find(interfaceBase, dataMemberToWire);
		}

		public T Resolve<T>(IContainedMembersBase<T> interfaceBase, IInterfaceMember dataMemberToWire, Func<string, string> nameConverter, int skipParents = 0)
					where T : IInterfaceMember
		{
			if (dataMemberToWire == null)
			{
				throw new ArgumentNullException("dataMemberToWire");
			}
			if (nameConverter == null)
			{
				throw new ArgumentNullException("nameConverter");
			}
			if (interfaceBase == null)
			{
				throw new ArgumentNullException("interfaceBase");
			}

			// nameConverter is applied to every parent name and to the member name before
			// matching, so the target container may use different names than the source.
			foreach (var parent in dataMemberToWire.Parents.Reverse().Skip(skipParents))
			{
				interfaceBase = (IContainedMembersBase<T>)this.Find(interfaceBase, nameConverter(parent.Name));
			}

			return this.Find(interfaceBase, nameConverter(dataMemberToWire.Name));
		}

		public T Resolve<T>(IOfflineBlockBase fBlock, T multiInstance, int skipParents)
			where T : IInterfaceMember
		{
			if (fBlock == null) { throw new ArgumentNullException("fBlock"); }

			return Resolve(PickBlockResolver<T>(fBlock), multiInstance, skipParents);
		}

		public T Resolve<T>(IOfflineBlockBase fBlock, T dataMemberToWire)
			where T : IInterfaceMember
		{
			// A member already in fBlock is returned without lookup. A null dataMemberToWire
			// throws NullReferenceException here, because this overload does not check it.
			if (dataMemberToWire.HasBlock && dataMemberToWire.Block.Equals(fBlock))
			{
				return dataMemberToWire;
			}

			return Resolve(fBlock, dataMemberToWire, 0);
		}

		private IContainedMembersBase<T> PickBlockResolver<T>(IOfflineBlockBase block)
			where T : IInterfaceMember
		{
			if (typeof(IFDataMember).IsAssignableFrom(typeof(T)))
			{
				return (IContainedMembersBase<T>)block.BlockInterface;
			}
			return (IContainedMembersBase<T>)block.CompileInterface;
		}

		/// <summary>
		/// Unlike the member-based Find, a miss here throws InvalidOperationException rather than
		/// InterfaceMemberNotFoundException.
		/// </summary>
		private T Find<T>(IContainedMembersBase<T> interfaceBase, string name) where T : IInterfaceMember
		{
			var child = interfaceBase.GetChildByNameOrDefault(name);
			if(child == null)
			{
				throw new InvalidOperationException($"Could not find member {name}");
			}
			return child;
		}

		public T Find<T>(IContainedMembersBase<T> interfaceBase, IInterfaceMember baseMember)
			where T : IInterfaceMember
		{
			if (interfaceBase == null) { throw new ArgumentNullException("interfaceBase"); }
			if (baseMember == null) { throw new ArgumentNullException("baseMember"); }

			// An array element is matched by its last index, so ArrayIndices [2, 5] looks up index
			// 5.
			var child = baseMember.AreYouA(DataMemberContext.MemberOfArray) ?
				interfaceBase.GetChildByArrayIndexOrDefault(baseMember.ArrayIndices[baseMember.ArrayIndices.Length - 1])
				: interfaceBase.GetChildByNameOrDefault(baseMember.Name);

			if (child == null)
			{
				throw new InterfaceMemberNotFoundException($"Could not find interface member {baseMember.Name}");
			}
			return child;
		}

		/// <summary>
		/// Tries the container kinds in a fixed order and returns the first match; anything else
		/// throws.
		/// </summary>
		public IContainedMembersBase<IFDataMember> ResolveDataMemberSource(IContainedMembersBase<IInterfaceMember> sourceMembers)
		{
			var asDataMembers = sourceMembers as IContainedMembersBase<IFDataMember>;
			if (asDataMembers != null)
			{
				return asDataMembers;
			}

			var asCompileMember = sourceMembers as ICompileInterfaceMember;
			if (asCompileMember != null)
			{
				return ResolveDataMember(asCompileMember);
			}

			var asCompileUdt = sourceMembers as IUdtCompileInterface;
			if (asCompileUdt != null)
			{
				return asCompileUdt.Udt.TypeInterface;
			}

			var asCompileFb = sourceMembers as ICompileInterface;
			if (asCompileFb != null)
			{
				return asCompileFb.Block.BlockInterface;
			}

			throw new InvalidOperationException(string.Format("Could not resolve {0} to base interface type.", sourceMembers));
		}

		/// <summary>
		/// Walks a dot-separated path, for example "A.B.C", one segment per level. Returns false
		/// when compileInterface is null, when a segment is not found, or when the final item is
		/// not an ICompileInterfaceMember.
		/// </summary>
		public bool TryResolveCompileInterfaceMember(
			IContainedMembersBase<ICompileInterfaceMember> compileInterface,
			string dataMemberFullQualifiedName,
			out ICompileInterfaceMember resolvedMember)
		{
			if (dataMemberFullQualifiedName == null) { throw new ArgumentNullException("dataMemberFullQualifiedName"); }

			var memberNames = dataMemberFullQualifiedName.Split('.');

			IContainedMembersBase<ICompileInterfaceMember> currentMemberContainer = compileInterface;
			foreach (var memberName in memberNames)
			{
				// Once a segment misses, the container is null, so the remaining segments are
				// skipped.
				if (currentMemberContainer == null) { break; }
				currentMemberContainer = currentMemberContainer.GetChildByNameOrDefault(memberName);
			}

			resolvedMember = currentMemberContainer as ICompileInterfaceMember;

			return resolvedMember != null;
		}
	}
}
