/*
 * Works out the make dependencies of one core object in both directions: DependencyTo collects
 * what the object uses, and DependencyFrom collects what uses it. For a tag, only the data type of
 * a structured root tag counts. For a block, interface externals count as structural, references
 * as reference, and body links as call or access dependencies. Every object found goes through
 * UpdateDependencyInfo, which keeps one entry per object and ORs the dependency types of repeated
 * finds together. The working context, the id factory and the repository are resolved on first use
 * and then cached, the latter two through the working context's DlcResolver.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Build.DACPrivate;
using Siemens.Welrator.Lang.Build.DOLInternal;
using Siemens.Welrator.Lang.Make.DOL;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Build.DAC
{
	internal class SplMakeDependencyDataAccess : ISplMakeDependencyDataAccess
	{

		private readonly ICoreObject m_CoreObject;

		private readonly ICoreObjectMapper m_CoreObjectMapper;

		/// <summary>
		/// The working context is taken from m_CoreObject the first time it is read and then reused
		/// for later lookups.
		/// </summary>
		private IWorkingContext WorkingContext => m_WorkingContext ?? (m_WorkingContext = m_CoreObject.GetWorkingContext());

		private IWorkingContext m_WorkingContext;

		private IDomainEntityIdFactory DomainEntityIdFactory => m_DomainEntityIdFactory ?? (m_DomainEntityIdFactory = WorkingContext.DlcResolver.Get<IDomainEntityIdFactory>());

		private IDomainEntityIdFactory m_DomainEntityIdFactory;

		private ISplMakeDependencyRepository SplMakeDependencyRepository => m_SplMakeDependencyRepository ?? (m_SplMakeDependencyRepository = WorkingContext.DlcResolver.Get<ISplMakeDependencyRepository>());

		private ISplMakeDependencyRepository m_SplMakeDependencyRepository;

		/// <summary>
		/// Neither dependency property caches anything, so each read walks the model again and
		/// returns a newly built list.
		/// </summary>
		ICollection<ISplMakeDependency> ISplMakeDependencyDataAccess.DependencyFrom => GetParentDependencies(m_CoreObject);

		ICollection<ISplMakeDependency> ISplMakeDependencyDataAccess.DependencyTo => GetDirectDependencies(m_CoreObject);

		bool ISplMakeDependencyDataAccess.IsSystemDefined => IsSystemDefined(m_CoreObject);

		internal SplMakeDependencyDataAccess(ICoreObject coreObject, ICoreObjectMapper coreObjectMapper)
		{
			m_CoreObject = coreObject ?? throw new ArgumentNullException("coreObject");
			m_CoreObjectMapper = coreObjectMapper ?? throw new ArgumentNullException("coreObjectMapper");
		}

		private ICollection<ISplMakeDependency> GetDirectDependencies(ICoreObject coreObject)
		{
			if (IsTagObject(coreObject))
			{
				return GetTagDependencies(coreObject);
			}
			return GetDependenciesOfBlock(coreObject);
		}

		/// <summary>
		/// The order is structural, then reference, then body, all feeding one list. A block found
		/// in several phases ends up with merged types; for example, Structural from the externals
		/// plus Call from the body gives one entry of type Structural | Call.
		/// </summary>
		private ICollection<ISplMakeDependency> GetDependenciesOfBlock(ICoreObject coreObject)
		{
			List<ISplMakeDependency> dependencyInfos = GetStructuralDependenciesOfBlock(coreObject);
			GetRefToDependenciesOfBlock(coreObject, dependencyInfos);
			UpdateBodyDependenciesOfBlock(coreObject, dependencyInfos);
			return dependencyInfos;
		}

		private List<ISplMakeDependency> GetStructuralDependenciesOfBlock(ICoreObject coreObject)
		{
			List<ISplMakeDependency> dependencyInfos = new List<ISplMakeDependency>();
			IEnumerable<ICoreObject> allExternals = GetAllExternals(coreObject);
			foreach (ICoreObject externalCoreObject in allExternals)
			{
				// An external that leads to no block yields null and adds no dependency.
				ICoreObject usedBlock = GetUsedBlock(coreObject, externalCoreObject);
				if (usedBlock != null)
				{
					UpdateDependencyInfo(usedBlock, dependencyInfos, SplMakeDependencyType.Structural);
				}
			}
			return dependencyInfos;
		}

		private void UpdateBodyDependenciesOfBlock(ICoreObject coreObject, List<ISplMakeDependency> dependencyInfos)
		{
			// Each ident container linked to the block is checked twice: type operands pointing to
			// program objects become Call dependencies, and simple accesses to tag data become
			// Access dependencies.
			foreach (ICoreObject item in coreObject.EnumerateLinkedObjects(IdentContainerData.CoreObject2IdentContainer))
			{
				ICoreObjectCollection linkedObjects = item.GetLinkedObjects(IdentContainerData.TypeOperandToProgramObj);
				foreach (ICoreObject item2 in linkedObjects)
				{
					// A block that calls itself is skipped, so it never lists itself as a call
					// dependency; the access loop has no such check.
					if (item2 != null && !item2.Equals(coreObject))
					{
						UpdateDependencyInfo(item2, dependencyInfos, SplMakeDependencyType.Call);
					}
				}
				linkedObjects = item.GetLinkedObjects(IdentContainerData.SimpleAccessDataToTagData);
				foreach (ICoreObject item3 in linkedObjects)
				{
					if (item3 != null)
					{
						UpdateDependencyInfo(item3, dependencyInfos, SplMakeDependencyType.Access);
					}
				}
			}
		}

		private void UpdateDependencyInfo(ICoreObject usedBlock, ICollection<ISplMakeDependency> dependencyInfos, SplMakeDependencyType splMakeDependencyTypeToUpdate)
		{
			// Existing entries are matched by mapping each entry's Id bytes back to a core object
			// through m_CoreObjectMapper and comparing it with usedBlock. This is a linear scan
			// with one lookup per entry.
			ISplMakeDependency splMakeDependency = dependencyInfos.FirstOrDefault((ISplMakeDependency d) => m_CoreObjectMapper.TryGetCoreObject(d.Id.ToArray()).Equals(usedBlock));
			if (splMakeDependency != null)
			{
				// The old entry is removed and its type is ORed into the new one. For example, an
				// existing Reference entry plus a new Call find is rebuilt as Reference | Call.
				splMakeDependencyTypeToUpdate |= splMakeDependency.DependencyType;
				dependencyInfos.Remove(splMakeDependency);
			}
			ISplMakeDependency splMakeDependency2 = GetSplMakeDependency(usedBlock, splMakeDependencyTypeToUpdate);
			// If the repository returns null for the merged type, the old entry has already been
			// removed, so the object drops out of the list.
			if (splMakeDependency2 != null)
			{
				dependencyInfos.Add(splMakeDependency2);
			}
		}

		/// <summary>
		/// Prefers the block linked as version element. Otherwise it takes the first library block
		/// using the external whose target equals the block's own target, and returns null when
		/// none matches.
		/// </summary>
		private static ICoreObject GetUsedBlock(ICoreObject coreObject, ICoreObject externalCoreObject)
		{
			ICoreObject coreObject2 = externalCoreObject.GetLinkedObject(InterfaceVersionRootData.VersionElementToBlock);
			if (coreObject2 != null)
			{
				return coreObject2;
			}
			ICoreObjectCollection linkedObjects = externalCoreObject.GetLinkedObjects(InterfaceVersionRootData.UsedByLibraryBlocks);
			foreach (ICoreObject item in linkedObjects)
			{
				ICoreObject target = item.GetTarget();
				if (target != null && target.Equals(coreObject.GetTarget()))
				{
					coreObject2 = item;
					break;
				}
			}
			return coreObject2;
		}

		private ICollection<ISplMakeDependency> GetTagDependencies(ICoreObject coreObject)
		{
			List<ISplMakeDependency> dependencyInfos = new List<ISplMakeDependency>();
			IBLTag iBLTag = coreObject.GetService<IBLTag>();
			// Tags without a data type, and tags that are not structured root tags, have no
			// dependencies and give an empty list.
			if (iBLTag.DataType == null || !iBLTag.IsStructuredRootTag())
			{
				return dependencyInfos;
			}
			UpdateDependencyInfo(iBLTag.DataType.CoreObject, dependencyInfos, SplMakeDependencyType.Structural);
			return dependencyInfos;
		}

		private ISplMakeDependency GetSplMakeDependency(ICoreObject coreObject, SplMakeDependencyType dependencyType)
		{
			// The entity id is built from the working context, a fixed provider name and the core
			// object's id bytes. The repository then looks up the dependency for that id and type,
			// and its result may be null.
			DomainEntityId id = DomainEntityIdFactory.Create(WorkingContext, "Siemens.Simatic.Lang.Build.DOL.SplMakeDependencyProviderDlc", coreObject.Id.ToByteArray());
			return SplMakeDependencyRepository.TryGet(id, dependencyType);
		}

		private static bool IsTagObject(ICoreObject coreObject)
		{
			return coreObject.GetObjectType().IsTypeOf(EAMTZTagData.FullName);
		}

		/// <summary>
		/// Collects three kinds of parents. Blocks whose interface is used by this object count as
		/// Structural, blocks referencing it as a library element count as Reference, and owners of
		/// type operand ident containers pointing at it count as Call.
		/// </summary>
		private ICollection<ISplMakeDependency> GetParentDependencies(ICoreObject coreObject)
		{
			List<ISplMakeDependency> dependencyInfos = new List<ISplMakeDependency>();
			foreach (ICoreObject item in InterfaceModelHelper.EnumerateBlocksWhereInterfaceIsUsed(coreObject, false, true, false, false))
			{
				UpdateDependencyInfo(item, dependencyInfos, SplMakeDependencyType.Structural);
			}
			foreach (ICoreObject item2 in EnumerateReferencingBlocks(coreObject))
			{
				UpdateDependencyInfo(item2, dependencyInfos, SplMakeDependencyType.Reference);
			}
			foreach (ICoreObject item3 in coreObject.GetLinkedObjects(CodeBlockData.SWObjectData2TypeOperandIdentContainerData))
			{
				// The object reached through the inverse ident container link is passed on without
				// a null check.
				ICoreObject coreObject2 = item3.GetLinkedObject(CodeBlockData.InRelations.IdentContainerInverse);
				UpdateDependencyInfo(coreObject2, dependencyInfos, SplMakeDependencyType.Call);
			}
			return dependencyInfos;
		}

		private void GetRefToDependenciesOfBlock(ICoreObject coreObject, List<ISplMakeDependency> dependencyInfos)
		{
			ICoreObject rootPart = coreObject.GetRootPart();
			if (rootPart != null)
			{
				// Each reference is resolved to its interface root object, and the block linked to
				// that root as its user becomes a Reference dependency.
				IEnumerable<ICoreObject> allReferences = rootPart.EnumerateAllReferences();
				foreach (ICoreObject item in allReferences)
				{
					bool isInInstallDB;
					ICoreObject coreObject2 = MakeUtil.GetInterfaceRootObject(item, out isInInstallDB);
					ICoreObject linkedObject = coreObject2.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
					if (linkedObject != null)
					{
						UpdateDependencyInfo(linkedObject, dependencyInfos, SplMakeDependencyType.Reference);
					}
				}
			}
		}

		private static IEnumerable<ICoreObject> EnumerateReferencingBlocks(ICoreObject libElement)
		{
			foreach (ICoreObject item in libElement.EnumerateLinkedObjects(BlockInterfaceBaseData.TypeLibElementUsedByVersions))
			{
				ICoreObject linkedBlock = item.GetLinkedBlock();
				ICoreObject coreObject;
				// Uses the linked block first and falls back to the UsedByBlock link. Because this
				// is an iterator, the NotSupportedException is raised only when enumeration
				// reaches that item, after earlier items have already been merged.
				if ((coreObject = linkedBlock ?? item.GetLinkedObject(InterfaceVersionRootData.UsedByBlock)) == null)
				{
					throw new NotSupportedException($"missing block for root '{item.GetName()}{item.Id}'");
				}
				yield return coreObject;
			}
		}

		private static IEnumerable<ICoreObject> GetAllExternals(ICoreObject coreObject)
		{
			// The HashSet drops duplicate externals so each one is looked at once. A block without
			// a root part yields an empty set.
			HashSet<ICoreObject> hashSet = new HashSet<ICoreObject>();
			ICoreObject rootPart = coreObject.GetRootPart();
			if (rootPart == null)
			{
				return hashSet;
			}
			foreach (ICoreObject item in rootPart.EnumerateAllExternals())
			{
				hashSet.Add(item);
			}
			return hashSet;
		}

		/// <summary>
		/// Tags are never system defined. A block without a root part is not system defined either.
		/// </summary>
		private static bool IsSystemDefined(ICoreObject coreObject)
		{
			if (IsTagObject(coreObject))
			{
				return false;
			}
			ICoreObject rootPart = coreObject.GetRootPart();
			// HasFlag tests only the SystemDefined bit, so other context bits set alongside it do
			// not change the result.
			return rootPart != null && rootPart.GetRootContext().HasFlag(InterfaceContext.SystemDefined);
		}
	}
}
