/*
 * Keeps the interface model of program blocks consistent: it derives an InterfaceContext flag set
 * from a block's source data, renames interface parts, and copies library interface elements into
 * the project. When a copied library root replaces an older root of the same name, the older
 * root's users and snapshot links are moved to the new root and the older root is released. The
 * remaining methods walk the links between version roots and blocks to list the blocks an
 * interface depends on and the blocks that use it. Most enumerators are lazy iterators, so their
 * work and argument checks run only when the result is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using DatablockType = Siemens.Welrator.Lang.Model.Blocks.DatablockType;

namespace Siemens.Welrator.Lang.PLInternal.BlockInterface
{
	public static partial class InterfaceModelHelper
	{
		/// <summary>
		/// Renames each part in the root's UsedParts to its own prefix, plus the root name from its
		/// first colon, plus '#', plus the part's PayloadCRC in lowercase hex. For example,
		/// rootName "Root:Foo" gives ":Foo", and part "Part01:Old#7" with CRC 26 becomes
		/// "Part01:Foo#1a". Version roots are skipped. With onlyOnceUsedParts, parts shared by more
		/// than one version keep their names.
		/// </summary>
		private static void UpdateOwnSubPartNames(ICoreObject root, string rootName, bool onlyOnceUsedParts = false)
		{
			// rootName must contain a colon; otherwise IndexOf returns -1 and Substring throws
			// ArgumentOutOfRangeException.
			string value = rootName.Substring(rootName.IndexOf(':'));
			foreach (ICoreObject item in root.EnumerateLinkedObjects(InterfaceVersionRootData.UsedParts))
			{
				if (item.IsExactTypeOf(InterfaceVersionRootData.TypeId))
				{
					continue;
				}
				if (onlyOnceUsedParts && item.GetLinkCount(InterfacePartData.UsedByVersions) > 1)
				{
					continue;
				}
				uint payloadCRC = item.GetAttributeSet<IInterfacePartData>().PayloadCRC;
				ICoreAttributes coreAttributes = item.GetCoreAttributes();
				string partName = coreAttributes.Name;
				// The search for the colon starts at index 6, so a part name must be at least 6
				// characters long and have a colon at or after that position, or Substring throws.
				string namePrefix = partName.Substring(0, partName.IndexOf(':', 6));
				coreAttributes.Name = namePrefix + value + "#" + payloadCRC.ToString("x");
			}
		}

		/// <summary>
		/// True only when every bit in flags is set; an empty flags value always gives true.
		/// </summary>
		public static bool Has(this InterfaceContext state, InterfaceContext flags)
		{
			return (state & flags) == flags;
		}

		/// <summary>
		/// True when at least one bit matches; an empty flags value always gives false.
		/// </summary>
		public static bool HasAny(this InterfaceContext state, InterfaceContext flags)
		{
			return (state & flags) != 0;
		}

		/// <summary>
		/// Compares only the bits under BlockTypeMask, so other flags such as LibraryElement or
		/// MS10xTarget do not affect the result.
		/// </summary>
		public static bool IsBlockType(this InterfaceContext context, InterfaceContext blockType)
		{
			return (context & InterfaceContext.BlockTypeMask) == blockType;
		}

		public static InterfaceContext GetBlockType(this InterfaceContext context)
		{
			return context & InterfaceContext.BlockTypeMask;
		}

		/// <summary>
		/// Reads the root's part data Kind and maps it with ToBlockClass, so any kind without a
		/// mapping gives BlockTypeNone.
		/// </summary>
		public static BlockClass GetBlockClass(this ICoreObject root)
		{
			return root.GetPartData().Kind.ToBlockClass();
		}

		public static BlockClass ToBlockClass(this InterfacePartKind kind)
		{
			return kind switch
			{
				InterfacePartKind.PlcFunctionBlock => BlockClass.PlcFunctionBlock, 
				InterfacePartKind.PlcDataType => BlockClass.PlcStructType, 
				InterfacePartKind.PlcFunction => BlockClass.PlcFunction, 
				InterfacePartKind.GlobalDB => BlockClass.PlcGlobalDataBlock, 
				_ => BlockClass.BlockTypeNone, 
			};
		}

		/// <summary>
		/// Starts from the base context chosen by GetContextBlockType and then adds flags.
		/// LibraryElement is added only for GlobalDb, FB and FC. MS10xTarget is added for
		/// non-Classic target groups or classic targets, and that path returns before
		/// RequiredStepVersion is considered.
		/// </summary>
		public static InterfaceContext GetContextFromBlock(this ICoreObject block)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}
			IGeneralBlockSourceData attributeSet = block.GetAttributeSet<IGeneralBlockSourceData>();
			InterfaceContext interfaceContext = GetContextBlockType(block, attributeSet);
			// mayGetRequiredStepVersion decides whether a symbolic-only block may get RequiredStepVersion; FCOrFCSource
			// never gets it, and the DB-like contexts get it only when the block is an exact data
			// block.
			bool mayGetRequiredStepVersion = true;
			// The switch matches exact values only; a combined value such as InstanceDB_Structured
			// with RequiredStepVersion matches no case and keeps the default true for
			// mayGetRequiredStepVersion.
			switch (interfaceContext)
			{
			case InterfaceContext.None:
				return InterfaceContext.None;
			case InterfaceContext.FCOrFCSource:
				mayGetRequiredStepVersion = false;
				break;
			case InterfaceContext.GlobalDbOrGlobalDbSourceFB:
				mayGetRequiredStepVersion = block.IsExactTypeOf(DataBlockData.TypeId);
				break;
			case InterfaceContext.GlobalDb:
				mayGetRequiredStepVersion = block.IsExactTypeOf(DataBlockData.TypeId);
				if (block.IsLibElement())
				{
					interfaceContext |= InterfaceContext.LibraryElement;
				}
				break;
			case InterfaceContext.FB:
			case InterfaceContext.FC:
				if (block.IsLibElement())
				{
					interfaceContext |= InterfaceContext.LibraryElement;
				}
				break;
			}
			// A null target info counts as not classic, because of the ?? false.
			if (attributeSet.TargetGroup != TargetGroup.Classic || (block.GetTargetInfo()?.IsClassicPLC ?? false))
			{
				return interfaceContext | InterfaceContext.MS10xTarget;
			}
			if (mayGetRequiredStepVersion && attributeSet.OnlySymbolicAccess)
			{
				interfaceContext |= InterfaceContext.RequiredStepVersion;
			}
			return interfaceContext;
		}

		/// <summary>
		/// The data block attribute set is checked first. A DatablockType value not listed in that
		/// switch falls through to the mapping by BlockType.
		/// </summary>
		private static InterfaceContext GetContextBlockType(ICoreObject block, IGeneralBlockSourceData data)
		{
			IGeneralDataBlockSourceData generalDataBlockSourceData = block.TryGetAttributeSet<IGeneralDataBlockSourceData>();
			if (generalDataBlockSourceData != null)
			{
				switch (generalDataBlockSourceData.Type)
				{
				case DatablockType.DataBlockStructured:
					return InterfaceContext.GlobalDB_Structured;
				case DatablockType.IecDataBlockStructured:
					return InterfaceContext.GlobalDB_Structured_IEC;
				case DatablockType.DataBlock:
					return InterfaceContext.GlobalDb;
				case DatablockType.IecDataBlock:
					return InterfaceContext.GlobalDbOrGlobalDbSourceFB;
				case DatablockType.InstanceDataBlockStructured:
					return InterfaceContext.InstanceDB_Structured;
				case DatablockType.InstanceDataBlock:
					return InterfaceContext.FB;
				case DatablockType.IecInstanceDataBlockStructured:
					return InterfaceContext.InstanceDB_Structured | InterfaceContext.RequiredStepVersion;
				case DatablockType.IecInstanceDataBlock:
					return InterfaceContext.GlobalDbOrGlobalDbSourceFC;
				case DatablockType.NotExisting:
					return InterfaceContext.None;
				}
			}
			switch (data.BlockType.ToBlockClass())
			{
			case BlockClass.PlcFunctionBlock: case BlockClass.FB:
				return InterfaceContext.FB;
			case BlockClass.UDT:
				return InterfaceContext.UDT;
			case BlockClass.PlcFunctionBlockSource:
				return InterfaceContext.FBSource;
			case BlockClass.PlcInstanceDataBlockStructured:
				return InterfaceContext.InstanceDB_Structured;
			case BlockClass.PlcGlobalDataBlock: case BlockClass.DB:
				return InterfaceContext.GlobalDb;
			case BlockClass.PlcInstanceDataBlock:
				return InterfaceContext.GlobalDbOrGlobalDbSourceFB;
			case BlockClass.PlcFunctionBlockTemplate: case BlockClass.FC: case BlockClass.OB:
			case BlockClass.PCFunctionBlock:
			case BlockClass.SDBType:
				return InterfaceContext.FC;
			case BlockClass.BlockLogicType:
				return InterfaceContext.FC_WithParamTypeLibFB;
			case BlockClass.BlockFamily:
				return InterfaceContext.FCOrFCSource;
			case BlockClass.PlcStructType:
				return InterfaceContext.GlobalDbOrGlobalDbSourceFC;
			default:
				// The assert is followed by a throw, so an unknown BlockType always ends in a
				// NotSupportedException, even when the assert does not stop execution.
				TypeSystemModule.CoreAssert(condition: false, "Unknown BlockType: {0}", data.BlockType);
				throw new NotSupportedException("Unknown BlockType: " + data.BlockType);
			}
		}

		public static bool Has(this InterfaceState state, InterfaceState flags)
		{
			return (state & flags) == flags;
		}

		/// <summary>
		/// Checks the three arguments and then lets the target object's
		/// IBlockInterfaceCompileSupport service do the copy work.
		/// </summary>
		public static void OnCopy(Siemens.Automation.ObjectFrame.Meta.Action action, ICoreObject sourceObject, ICoreObject targetObject, ICopyContext copyContext)
		{
			if (sourceObject == null)
			{
				throw new ArgumentNullException("sourceObject");
			}
			if (targetObject == null)
			{
				throw new ArgumentNullException("targetObject");
			}
			if (copyContext == null)
			{
				throw new ArgumentNullException("copyContext");
			}
			targetObject.GetCommonService<IBlockInterfaceCompileSupport>().OnCopy(action, sourceObject, targetObject, copyContext);
		}

		/// <summary>
		/// Turns the library interface of a copied object into its project interface. The library
		/// root and every part it uses are moved into the target's part container under
		/// InterfaceParts. The link is then switched from CurrentLibraryInterface to
		/// CurrentInterface, and the root gets a new GUID. The method returns without changes when
		/// there is no library root or no target.
		/// </summary>
		public static void OnCopyObFromLib(ICoreObject targetObject)
		{
			if (targetObject == null)
			{
				throw new ArgumentNullException("targetObject");
			}
			ICoreObject libraryRootPart = GetLibraryRootPart(targetObject);
			if (libraryRootPart == null)
			{
				return;
			}
			ICoreObject target = targetObject.GetTarget();
			if (target == null)
			{
				return;
			}
			// The library root goes into the list first, followed by its used parts, so all of
			// them are moved in one MoveObjects call. The capacity 4 only sizes the list at the
			// start.
			List<ICoreObject> partsToMove = new List<ICoreObject>(4) { libraryRootPart };
			partsToMove.AddRange(libraryRootPart.EnumerateLinkedObjects(InterfaceVersionRootData.UsedParts));
			ICoreContext context = libraryRootPart.Context;
			IRelationInfo relation = context.Meta.GetRelation(BlockInterfaceContainer.InterfaceParts);
			context.MoveObjects(partsToMove.ToArray(), GetPartContainer(target), relation);
			targetObject.RemoveLink(BlockInterfaceBaseData.CurrentLibraryInterface, libraryRootPart);
			targetObject.AddLink(BlockInterfaceBaseData.CurrentInterface, libraryRootPart);
			CreateNewGuidForRootOnCopy(targetObject, libraryRootPart);
			// The block interface is notified last, after the move, the relinking and the new GUID
			// are done.
			targetObject.GetBlockInterfaceInternal().OnCopyObFromLib();
		}

		/// <summary>
		/// Walks every external of the block's root and tries to make each one resolvable in the
		/// project. libCopied reports whether at least one library element was copied, even when
		/// the method returns false. Only externals that have neither a linked block nor a
		/// dependent block, but do have a PartTypeId, are copied.
		/// </summary>
		public static bool CopyMissingLibElementsToProject(this ICoreObject block, out bool libCopied, bool ignoreTypeLibElements = false)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}
			ICoreObject rootPart = block.GetRootPart();
			// isNotRootOfIDB is true unless the root belongs to an instance DB; instance DBs take their
			// interface from a source block and do not copy library elements themselves.
			bool isNotRootOfIDB = !rootPart.IsRootOfIDB();
			// succeeded is the result; it starts true and only turns false, so one failing external
			// makes the whole call report false.
			bool succeeded = true;
			libCopied = false;
			VELVOTROInfo plc = null;
			foreach (ICoreObject item in rootPart.EnumerateAllExternals())
			{
				ICoreObject linkedBlock = item.GetLinkedBlock();
				if (linkedBlock != null)
				{
					// An external linked to a TRef block counts as a failure. For an instance DB,
					// a missing source block also counts as a failure, but the loop still
					// continues.
					if (succeeded && linkedBlock.IsTRef)
					{
						succeeded = false;
					}
					if (succeeded && !isNotRootOfIDB && block.GetSourceBlockOfIDB(resolveTemporary: true) == null)
					{
						succeeded = false;
					}
					continue;
				}
				ICoreObject dependentBlockFromRoot = item.GetDependentBlockFromRoot(block);
				if (dependentBlockFromRoot != null)
				{
					if (isNotRootOfIDB)
					{
						continue;
					}
					ICoreObject sourceOfIDB;
					if ((sourceOfIDB = block.GetSourceOfIDB()) != null && sourceOfIDB != dependentBlockFromRoot && sourceOfIDB.IsTRef)
					{
						string name = dependentBlockFromRoot.GetName();
						dependentBlockFromRoot.SetName(sourceOfIDB.GetName());
						dependentBlockFromRoot.SetName(name);
					}
					// For an instance DB, any external that resolves to a dependent block ends the
					// method at once with false, and the remaining externals are not processed.
					return false;
				}
				IInterfaceLibraryData attributeSet = item.GetAttributeSet<IInterfaceLibraryData>();
				if (attributeSet.PartTypeId == Guid.Empty)
				{
					// An external without a PartTypeId is not copied. It is tolerated only when
					// type library elements are ignored and the root is not an instance DB.
					if (!(ignoreTypeLibElements && isNotRootOfIDB))
					{
						succeeded = false;
					}
					continue;
				}
				// The target info is fetched lazily, once, and only when the first element
				// actually needs to be copied.
				if (plc == null)
				{
					plc = block.GetTargetInfo();
				}
				// The block is passed only for roots that are not instance DBs, so only those can
				// take the path that copies with a locked concrete version.
				ICoreObject iCoreObject = CopyLibElementToProject(attributeSet, isNotRootOfIDB ? block : null, plc);
				if (iCoreObject == null)
				{
					succeeded = false;
				}
				else
				{
					libCopied = true;
					ICoreObject libraryRootPart = iCoreObject.GetLibraryRootPart();
					// A copied element counts as successful only if its library root is the
					// external itself or has the same name as the external.
					succeeded = succeeded && (libraryRootPart == item || libraryRootPart.GetName() == item.GetName());
				}
			}
			// Referenced library blocks are restored only for roots that are not instance DBs, and
			// only when the root references at least one block. The collection is disposed when
			// the using scope ends.
			if (isNotRootOfIDB)
			{
				using ICoreObjectCollection coreObjectCollection = rootPart.GetReferencedBlocks();
				if (coreObjectCollection.Count > 0)
				{
					IBLBlockInterfaceInternal blockInterfaceInternal = block.GetBlockInterfaceInternal();
					succeeded &= blockInterfaceInternal.RestoreReferencedLibBlocks();
				}
			}
			return succeeded;
		}

		/// <summary>
		/// Uses the block's own copy method when a block is given and LockConcreteVersion is set;
		/// otherwise it uses a lookup in the PLC library. It then redirects the usages of the old
		/// library root and returns null when nothing was copied.
		/// </summary>
		public static ICoreObject CopyLibElementToProject(IInterfaceLibraryData libData, ICoreObject block, VELVOTROInfo plc)
		{
			IIECPLObject iIECPLObject = ((block != null && libData.Flags.Has(InterfaceLibraryFlag.LockConcreteVersion)) ? CopyLibElementWithTypeGuidToProject(block, libData) : CopyLibElementToProject(libData, plc));
			UpdateUsagesAfterRemoveAllLibElements(iIECPLObject, libData.CoreObject);
			return iIECPLObject?.CoreObject;
		}

		public static IIECPLObject CopyLibElementToProject(this IInterfaceLibraryData libData, VELVOTROInfo plc)
		{
			if (libData == null)
			{
				throw new ArgumentNullException("libData");
			}
			if (plc == null)
			{
				throw new ArgumentNullException("plc");
			}
			// The lookup requires the exact version ID, the concrete part name and the compiler
			// type recorded in libData. The copy is editable and is added to the object frame.
			LookupCriteria criteria = new LookupExactVersion(new PlcLibElementVersionId(libData.VersionId)).WithConcretePartName(libData.PartName).WithTypeOfCompiler(libData.Compiler);
			LookupOption options = LookupOption.IsEditable | LookupOption.AddToObjectFrame;
			return plc.PlcLibrary.CopyToPlc(criteria, options)?.ConcretePart;
		}

		private static IIECPLObject CopyLibElementWithTypeGuidToProject(ICoreObject block, IInterfaceLibraryData libData)
		{
			return block.GetBlockInterfaceInternal().CopyLibElementWithTypeGuidToProject(libData);
		}

		/// <summary>
		/// Does nothing when no element was copied, when the new library root is the old one, or
		/// when the two roots have different names.
		/// </summary>
		private static void UpdateUsagesAfterRemoveAllLibElements(IIECPLObject libElement, ICoreObject prevRoot)
		{
			ICoreObject libraryRootPart = libElement?.CoreObject?.GetLibraryRootPart();
			if (libraryRootPart == prevRoot || libraryRootPart == null)
			{
				return;
			}
			if (libraryRootPart.GetName() == prevRoot.GetName())
			{
				foreach (ICoreObject item in prevRoot.EnumerateLinkedObjects(InterfaceVersionRootData.UsedByVersions))
				{
					// Only parts used once are replaced, so parts shared with other versions are
					// not moved to the new root.
					ReplaceSubPart(item, prevRoot, libraryRootPart, onlyOnceUsedParts: true);
				}
				foreach (ICoreObject item2 in prevRoot.EnumerateLinkedObjects(InterfaceVersionRootData.UsedBySnapshotData))
				{
					item2.RemoveLink(SnapshotData.ProvidingOffsets, prevRoot);
					item2.AddLink(SnapshotData.ProvidingOffsets, libraryRootPart);
				}
				// The parent is read before the old root is released. After the release, an
				// InterfaceParts container left empty is deleted.
				ICoreObject parent = prevRoot.GetParent();
				ReleaseVersionElement(prevRoot);
				if (!parent.HasLinks(BlockInterfaceContainerBase.InterfaceParts))
				{
					parent.Delete();
				}
			}
		}

		/// <summary>
		/// Because this is an iterator, the null check on block runs only when enumeration starts,
		/// not at the call. The result is empty when there is no root, or when the root is an
		/// instance DB and excludeSourceBlocksOfIDB is set.
		/// </summary>
		public static IEnumerable<ICoreObject> EnumerateBlocksUsedInBlockInterface(this ICoreObject block, bool includeTRefs = false, bool excludeSourceBlocksOfIDB = true, bool includeReferences = true)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}
			ICoreObject root = block.GetRootPart();
			if (root == null)
			{
				yield break;
			}
			if (excludeSourceBlocksOfIDB && root.IsRootOfIDB())
			{
				yield break;
			}
			foreach (ICoreObject allExternal in root.EnumerateAllExternals())
			{
				ICoreObject dependentBlockFromRoot = allExternal.GetDependentBlockFromRoot(block);
				// When includeTRefs is true, the dependent block of every external is yielded as
				// found, including null values.
				if (includeTRefs || (dependentBlockFromRoot != null && !dependentBlockFromRoot.IsTRef))
				{
					yield return dependentBlockFromRoot;
				}
			}
			// Blocks listed in the root's references are returned after the externals, unless
			// includeReferences is false.
			if (!includeReferences)
			{
				yield break;
			}
			foreach (ICoreObject allReference in root.EnumerateAllReferences())
			{
				if (includeTRefs || !allReference.IsTRef)
				{
					yield return allReference;
				}
			}
		}

		/// <summary>
		/// This method is not an iterator, so the null check runs at the call. It picks one of
		/// three walks: library root only, user and library roots, or user root only. Distinct
		/// removes blocks that are reached by more than one link.
		/// </summary>
		public static IEnumerable<ICoreObject> EnumerateBlocksWhereInterfaceIsUsed(this ICoreObject block, bool excludeIDBs = false, bool includeOutOfDateUsersOfBlock = false, bool includeAllTypeLibDependencies = false, bool ignoreTypeLibVersioning = false)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}
			ICoreObject userRootPart = block.GetUserRootPart();
			ICoreObject libraryRootPart = block.GetLibraryRootPart();
			if (userRootPart == null && libraryRootPart != null)
			{
				return EnumerateBlocksWhereLibraryInterfaceIsUsed(block, libraryRootPart, excludeIDBs, includeAllTypeLibDependencies, ignoreTypeLibVersioning).Distinct();
			}
			if (libraryRootPart != null)
			{
				return EnumerateBlocksWhereLibraryInterfaceIsUsedWithBothRoots(block, userRootPart, libraryRootPart, excludeIDBs, includeOutOfDateUsersOfBlock, ignoreTypeLibVersioning).Distinct();
			}
			// includeOutOfDateUsersOfBlock is passed on as the block itself or as null, which
			// turns the walk over other version elements on or off.
			return EnumerateBlocksUsingRoot(block, userRootPart, excludeIDBs, includeOutOfDateUsersOfBlock ? block : null).Distinct();
		}

		/// <summary>
		/// Yields the users of the root's versions, then the users of the block's other version
		/// elements that have no copy version element, then the blocks reached through
		/// TypeLibElementUsedByVersions. excludeIDBs applies only to the first group.
		/// </summary>
		private static IEnumerable<ICoreObject> EnumerateBlocksUsingRoot(ICoreObject block, ICoreObject root, bool excludeIDBs, ICoreObject outOfDateUsersOfBlock)
		{
			if (root != null)
			{
				foreach (ICoreObject item in root.EnumerateLinkedObjects(InterfaceVersionRootData.UsedByVersions))
				{
					if (excludeIDBs && item.IsRootOfIDB())
					{
						continue;
					}
					ICoreObject linkedObject = item.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
					if (linkedObject != null)
					{
						yield return linkedObject;
					}
				}
			}
			if (outOfDateUsersOfBlock != null)
			{
				foreach (ICoreObject item2 in outOfDateUsersOfBlock.EnumerateLinkedObjects(BlockInterfaceBaseData.BlockToVersionElements))
				{
					if (item2 == root)
					{
						continue;
					}
					foreach (ICoreObject item3 in item2.EnumerateLinkedObjects(InterfaceVersionRootData.UsedByVersions))
					{
						ICoreObject linkedObject2 = item3.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
						if (linkedObject2 != null && linkedObject2.GetCopyVersionElement() == null)
						{
							yield return linkedObject2;
						}
					}
				}
			}
			foreach (ICoreObject item4 in block.EnumerateReferencingBlocks())
			{
				yield return item4;
			}
		}

		/// <summary>
		/// Works like EnumerateBlocksUsingRoot, but excludeIDBs also applies to out-of-date users.
		/// Library users are then added with includeAllTypeLibDependencies always set to false.
		/// </summary>
		private static IEnumerable<ICoreObject> EnumerateBlocksWhereLibraryInterfaceIsUsedWithBothRoots(ICoreObject libElement, ICoreObject root, ICoreObject libRoot, bool excludeIDBs, bool includeOutOfDateUsersOfBlock, bool ignoreTypeLibVersioning)
		{
			foreach (ICoreObject item in root.EnumerateLinkedObjects(InterfaceVersionRootData.UsedByVersions))
			{
				if (excludeIDBs && item.IsRootOfIDB())
				{
					continue;
				}
				ICoreObject linkedObject = item.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
				if (linkedObject != null)
				{
					yield return linkedObject;
				}
			}
			if (includeOutOfDateUsersOfBlock)
			{
				foreach (ICoreObject item2 in libElement.EnumerateLinkedObjects(BlockInterfaceBaseData.BlockToVersionElements))
				{
					if (item2 == root)
					{
						continue;
					}
					// For a version element marked with the TemporaryUpdateHelperTypeLib expando,
					// users are returned even when they have a released copy version element.
					bool isTemporaryElement = item2.GetExpandoAttribute<bool>(TemporaryUpdateHelperTypeLib);
					foreach (ICoreObject item3 in item2.EnumerateLinkedObjects(InterfaceVersionRootData.UsedByVersions))
					{
						if (excludeIDBs && item3.IsRootOfIDB())
						{
							continue;
						}
						ICoreObject linkedObject2 = item3.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
						if (linkedObject2 != null && (isTemporaryElement || linkedObject2.GetReleasedCopyVersionElement() == null))
						{
							yield return linkedObject2;
						}
					}
				}
			}
			foreach (ICoreObject item4 in EnumerateBlocksWhereLibraryInterfaceIsUsed(libElement, libRoot, excludeIDBs, includeAllTypeLibDependencies: false, ignoreTypeLibVersioning))
			{
				yield return item4;
			}
			foreach (ICoreObject item5 in libElement.EnumerateReferencingBlocks())
			{
				yield return item5;
			}
		}

		/// <summary>
		/// For each version linked through TypeLibElementUsedByVersions, the directly linked block
		/// is used first and the UsedByBlock link second. If neither exists, a
		/// NotSupportedException is thrown during enumeration; its message contains the version's
		/// name followed directly by its Id.
		/// </summary>
		private static IEnumerable<ICoreObject> EnumerateReferencingBlocks(this ICoreObject libElement)
		{
			foreach (ICoreObject item in libElement.EnumerateLinkedObjects(BlockInterfaceBaseData.TypeLibElementUsedByVersions))
			{
				ICoreObject coreObject = item.GetLinkedBlock() ?? item.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
				if (coreObject == null)
				{
					throw new NotSupportedException(string.Format("missing block for root '{0}{1}'", item.GetName(), item.Id));
				}
				yield return coreObject;
			}
		}
	}
}
