using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Siemens.Welrator.PlcLanguages.PLInternal;

namespace Siemens.Welrator.Lang.PLInternal.BlockInterface
{
    /// <summary>Internal helper class to handle version-specific requests to the model.</summary>
    public static partial class InterfaceModelHelper
	{
        #region Fields

        /// <summary>This is the version info prefix on all VersioElements.</summary>
        public const string VersionElementPrefix = "BIVE:";

        public const string VersionElementPrefixLocked = "_BIVE:";
        public const string VersionElementBlockRenamedPrefix = "xBIVE:";
        public const string VersionElementTempHelperPrefix = "tBIVE:";
        public const string VersionElementWithInvalidPrefix = "zBIVE:";

        public const char LockedPrefix = '_';

        public const char GuidSeparator = '/';

        public const string PartPrefix = "BI:";

        public const char PartCRCSep = '#';

        public const int MaxBlockNameLength = 58;

        public const string PrefixRemoveLibPartContainer = "removed ";

        public const string TemporaryUpdateHelperTypeLib = "<TemporaryUpdateHelperTypeLib>";

        private const string s_UserTypeVersionGuid = "UserTypeVersionGUID";
        #endregion

        #region Public Methods

        /// <summary>
        /// Retrieve root part for the given data block interface or user block
        /// </summary>
        /// <param name="block">IDB (InterfaceSource) or block</param>
        /// <returns>root part or null</returns>
        public static ICoreObject GetRootPart(this ICoreObject block)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}
			// The user interface link is preferred, and the library interface is used only when no
			// user interface link exists.
			return block.GetLinkedObject(BlockInterfaceBaseData.CurrentInterface) ?? block.GetLinkedObject(BlockInterfaceBaseData.CurrentLibraryInterface);
		}

		/// <summary> Retrieve internal name of the given block   </summary>
		/// <remarks>This could differ from the block name!</remarks>
		/// <param name="block"></param>
		/// <returns>internal name, or the block name if the root holds no block name</returns>
		public static string GetExternalTypeName(this ICoreObject block)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}
			// A missing block name in the root data falls back to the block's own name. A block
			// without any root part passes null to GetRootData, which throws.
			return block.GetRootPart().GetRootData().BlockName ?? block.GetName();
		}

		/// <summary>
		/// Retrieve root part for the given user block from type or block library
		/// </summary>
		/// <param name="block">block</param>
		/// <returns> user root part or null</returns>
		public static ICoreObject GetUserRootPart(this ICoreObject block)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}
			return block.GetLinkedObject(BlockInterfaceBaseData.CurrentInterface);
		}

		public static ICoreObject GetLibraryRootPart(this ICoreObject block)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}
			return block.GetLinkedObject(BlockInterfaceBaseData.CurrentLibraryInterface);
		}

		public static bool IsCurrentRootOfUserBlock(this ICoreObject root)
		{
			if (root == null)
			{
				return false;
			}
			return root.GetLinkedObject(InterfaceVersionRootData.UsedByBlock) != null;
		}

		public static bool IsRootOfIDB(this ICoreObject root)
		{
			if (root == null)
			{
				return false;
			}
			// Data block roots are recognised by their part kind being Structure.
			return root.GetAttributeSet<IInterfacePartData>().Kind == InterfacePartKind.Structure;
		}

		/// <summary>
		/// Retrieve public linked objects part ref of all parts
		/// </summary>
		/// <param name="root">root</param>
		/// <returns>public link, or null when not existing</returns>
		public static ICoreObjectCollection GetParts(this ICoreObject root)
		{
			if (root == null)
			{
				throw new ArgumentNullException("root");
			}
			return root.GetLinkedObjects(InterfaceVersionRootData.UsedParts);
		}

		/// <summary>
		/// Retrieve public linked objects part ref of all type lib elements
		/// </summary>
		/// <param name="root">root</param>
		/// <returns>public link, or null when not existing</returns>
		public static ICoreObjectCollection GetReferencedBlocks(this ICoreObject root)
		{
			if (root == null)
			{
				throw new ArgumentNullException("root");
			}
			return root.GetLinkedObjects(InterfaceVersionRootData.UsedTypeLibElements);
		}

		/// <summary>
		/// Tell whether root has type lib elements
		/// </summary>
		/// <param name="root">root</param>
		/// <returns>true when linked object exist, false otherwise</returns>
		public static bool HasReferences(this ICoreObject root)
		{
			// Unlike the other helpers, this passes a null root straight to HasLinks.
			return root.HasLinks(InterfaceVersionRootData.UsedTypeLibElements);
		}

		/// <summary>
		/// Replace subpart in root.
		/// The targets of root and new subpart are verified before
		/// </summary>
		/// <param name="root"></param>
		/// <param name="subPart"></param>
		/// <param name="withSubPart"></param>
		/// <param name="refreshBL">also refresh Business Logic (cached subparts) </param>
		/// <param name="onlyOnceUsedParts">replace the subpart only where no other version uses it (as UpdateOwnSubPartNames renames only such parts)</param>
		/// <returns>Position that was replaced (-1 where a shared subpart was left in place)</returns>
		public static int ReplaceSubPart(this ICoreObject root, ICoreObject subPart, ICoreObject withSubPart, bool refreshBL = true, bool onlyOnceUsedParts = false)
		{
			if (root == null)
			{
				throw new ArgumentNullException("root");
			}
			if (subPart == null)
			{
				throw new ArgumentNullException("subPart");
			}
			if (onlyOnceUsedParts && subPart.GetLinkCount(InterfacePartData.UsedByVersions) > 1)
			{
				return -1;
			}
			using (ICoreObjectCollection coreObjectCollection = root.GetParts())
			{
				// Targets are checked before the collection is touched, so a mismatch throws
				// without any partial replacement.
				VerifyTargetsOfRoots(root, withSubPart);
				// The same index is written back and passed to the business logic refresh, so
				// cached subparts stay aligned with the stored order.
				int index = coreObjectCollection.IndexOf(subPart);
				Trace.WriteLine($"|    use at {index} of {root.GetName()} the part in {withSubPart.GetName()}");
				coreObjectCollection[index] = withSubPart;
				// Callers pass false only when no business logic object exists yet; otherwise the
				// cached subpart lists go stale.
				if (refreshBL)
				{
					RefreshSubPartInBusinessLogics(root, withSubPart, index);
				}
				return index;
			}
		}

		/// <summary>
		/// Refresh changes made in subpart on all relevant object (=cached, business logic versions of root, NOT in type dir!)
		/// </summary>
		/// <param name="root">The root associated with the subpart</param>
		/// <param name="withSubPart">The actual change in subpart</param>
		/// <param name="pos">the position where the subpart is expected to be</param>
		private static void RefreshSubPartInBusinessLogics(ICoreObject root, ICoreObject withSubPart, int pos)
		{
			RefreshSubPartInBlockInterface(root, withSubPart, pos);
			if (root.HasBusinessLogic("BlockInterface.Factory"))
			{
				root.GetBusinessLogic<IVersionElement>("BlockInterface.Factory")?.RefreshCachedSubPart(pos, withSubPart);
			}
			// A named value type root is also used by data block roots, so their cached interfaces
			// need the same position refreshed.
			if (root.GetPartData().Kind == InterfacePartKind.NamedValueType)
			{
				IEnumerable<ICoreObject> enumerator = root.EnumerateLinkedObjects(InterfaceVersionRootData.UsedByVersions, false);
				foreach (ICoreObject coreObject2 in enumerator)
				{
					if (coreObject2.IsRootOfIDB())
					{
						RefreshSubPartInBlockInterface(coreObject2, withSubPart, pos);
					}
				}
			}
		}

		private static void RefreshSubPartInBlockInterface(ICoreObject root, ICoreObject withSubPart, int pos)
		{
			ICoreObject coreObject = root.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
			// A root without a user block yields null here, and the null-conditional call then
			// skips the refresh.
			IBLBlockInterfaceInternal blockInterfaceInternal = coreObject.GetBlockInterfaceInternal();
			blockInterfaceInternal?.RefreshCachedSubPart(pos, withSubPart);
		}

		/// <summary>
		/// Verification of subpart roots: when the subpart has a target, throw an exception
		/// if the root has no target or a different one.
		/// </summary>
		/// <param name="root">A root aggregate to be verified (e.g. a type root)</param>
		/// <param name="subPart">The corresponding subpart root to be verified (e.g. a subpart root array),
		/// This object might be a version of a library part root.
		/// The method should also work properly when <code>subPart == null</code></param>
		public static void VerifyTargetsOfRoots(this ICoreObject root, ICoreObject subPart)
		{
			if (root == null)
			{
				throw new ArgumentNullException("root");
			}
			// A null subpart, or one without a target such as a library part, passes without any
			// check.
			var subPartTarget = subPart?.GetTarget();
			// Library parts do not store any target information
			if (subPartTarget == null)
			{
				return;
			}

			var rootTarget = root.GetTarget();
			// Be sure that all part roots belong to the same target
			if (rootTarget == null)
			{
				// A root without a target may not take a subpart that has one, because all part
				// roots of one root must share a single target.
				throw new NotSupportedException("Type lib root " + root.GetName() + ": cannot link to new " + subPart.GetName() + " from target " + subPartTarget.GetName());
			}

			if (rootTarget != subPartTarget)
			{
				throw new NotSupportedException("Root " + root.GetName() + " on " + rootTarget.GetName() + ": cannot link to new " + subPart.GetName() + " from target " + subPartTarget.GetName());
			}
		}

		/// <summary>
		/// Replace all parts references with given root, up to referenced blocks. Delete given root (or its copy if pointed parts were transfered to new objects)
		/// </summary>
		/// <param name="root">The source root of the VersionElement</param>
		/// <param name="byRoot">The new root which should replace </param>
		/// <param name="refreshBl">if true, refresh the business logic object (the cached subparts list),
		/// false can be used if it is for sure, that the bl is not created (only at the moment of source update)</param>
		/// <param name="deleteRoot">True if the root should be deleted. If not, the root is still own by the VersionElement e.g. for UDT</param>
		/// <param name="all">The callers' form of another version; the replacement always covers all versions using the root.</param>
		public static void ReplaceRootBy(this ICoreObject root, ICoreObject byRoot, bool refreshBl = true, bool deleteRoot = true, bool all = true)
		{
			if (root == null)
			{
				throw new ArgumentNullException("root");
			}
			if (byRoot == null)
			{
				throw new ArgumentNullException("byRoot");
			}
			// Every version that uses the old root gets its part slot pointed at the new root
			// before the old root is released.
			foreach (ICoreObject item in root.EnumerateLinkedObjects(InterfaceVersionRootData.UsedByVersions, false))
			{
				item.ReplaceSubPart(root, byRoot, refreshBl);
			}
			if (deleteRoot)
			{
				// The user block is read before the release, since the link is taken from the root
				// being released.
				ICoreObject userPart = root.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
				root.ReleaseVersionElement();
				// The user block is relinked only when the new root lives in a target. Library
				// roots carry no target and are never set as a user block's current interface.
				if (byRoot.GetTarget() != null && userPart != null)
				{
					// update root of user block (if exists) only when the new root is in regular block type target
					userPart.AddLink(BlockInterfaceBaseData.CurrentInterface, byRoot);
				}
			}
		}

		/// <summary>
		/// Release version element if no longer needed (last block referencing it removed).
		/// </summary>
		/// <param name="root">The root of the VersionElement to release</param>
		private static void ReleaseVersionElement(this ICoreObject root)
		{
			root.GetCommonService<IBlockInterfaceCompileSupport>().ReleaseVersionElement(root);
		}

		/// <summary>
		/// Iterates the parts of a root that are of the root's own object type
		/// </summary>
		/// <param name="root">The root</param>
		/// <returns>an enumerator</returns>
		public static IEnumerable<ICoreObject> EnumerateAllExternals(this ICoreObject root)
		{
			if (root == null)
			{
				throw new ArgumentNullException("root");
			}
			// Only parts of the same object type as the root are returned, which filters out parts
			// of other types.
			return root.EnumerateLinkedObjects(InterfaceVersionRootData.UsedParts, new IObjectTypeInfo[] { root.GetObjectType() });
		}

		/// <summary>
		/// Iterates all referenced type lib elements of a root
		/// </summary>
		/// <param name="root">The root</param>
		/// <returns>an iterator</returns>
		public static IEnumerable<ICoreObject> EnumerateAllReferences(this ICoreObject root)
		{
			if (root == null)
			{
				throw new ArgumentNullException("root");
			}
			return root.EnumerateLinkedObjects(InterfaceVersionRootData.UsedTypeLibElements, false);
		}

		/// <summary>
		/// Return block from external root
		/// </summary>
		/// <param name="root">root</param>
		/// <returns>block or null</returns>
		[DebuggerStepThrough]
		public static ICoreObject GetLinkedBlock(this ICoreObject root)
		{
			if (root == null)
			{
				throw new ArgumentNullException("root");
			}

			return root.GetLinkedObject(InterfaceVersionRootData.VersionElementToBlock);
		}

		/// <summary>
		/// Try to get the block from given root and target. Root must not be external, thus a type lib element or a lib element.
		/// </summary>
		/// <param name="root">root, not external</param>
		/// <param name="target">block or target</param>
		/// <returns>block, or null if none can be related to the root</returns>
		[DebuggerStepThrough]
		public static ICoreObject GetLinkedBlock(this ICoreObject root, ICoreObject target)
		{
			if (root == null)
			{
				throw new ArgumentNullException("root");
			}
			return root.GetLinkedBlock() ?? GetLibElementFromRoot(root, target);
		}

		/// <summary>
		/// Link external root with block
		/// </summary>
		/// <param name="block">block</param>
		/// <param name="root">root</param>
		public static void SetBlockToVersionElementLink(this ICoreObject block, ICoreObject root)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}
			if (root == null)
			{
				throw new ArgumentNullException("root");
			}
			// Only roots within a target may be linked, because library roots store no target
			// information.
			if (root.GetTarget() == null)
			{
				throw new NotSupportedException(root.GetName() + ": must not link lib root parts with BlockToVersionElements");
			}

			block.AddLink(BlockInterfaceBaseData.BlockToVersionElements, root);
		}

		public static void UpdateSourceObjectId(this ICoreObject block, ICoreObject root)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}
			if (root == null)
			{
				throw new ArgumentNullException("root");
			}
			if (root.GetTarget() == null)
			{
				throw new NotSupportedException(root.GetName() + ": must not update SourceObjectId on roots inside library container");
			}
			// The source object id is stored as the block id in string form.
			root.GetRootData().SourceObjectID = block.Id.ToString();
		}

		/// <summary>
		/// Returns all version elements linked to a block
		/// </summary>
		/// <param name="block">The block</param>
		/// <returns>an iterator</returns>
		public static IEnumerable<ICoreObject> EnumerateAllVersionElements(this ICoreObject block)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}
			return block.EnumerateLinkedObjects(BlockInterfaceBaseData.BlockToVersionElements, false);
		}

		/// <summary>
		/// Return root data
		/// </summary>
		/// <param name="root">root</param>
		/// <returns>root data, should never be null (or asserting occurs)</returns>
		[DebuggerStepThrough]
		public static IInterfaceVersionData GetRootData(this ICoreObject root)
		{
			if (root == null)
			{
				throw new ArgumentNullException("root");
			}
			return root.GetAttributeSet<IInterfaceVersionData>();
		}

		/// <summary>
		/// Return part data
		/// </summary>
		/// <param name="part">part</param>
		/// <returns>part data, should never be null (or asserting occurs)</returns>
		[DebuggerStepThrough]
		public static IInterfacePartData GetPartData(this ICoreObject part)
		{
			if (part == null)
			{
				throw new ArgumentNullException("part");
			}
			return part.GetAttributeSet<IInterfacePartData>();
		}

		/// <summary>
		/// Return root context
		/// </summary>
		/// <param name="root">root</param>
		/// <returns>root data, should never be null (or asserting occurs)</returns>
		[DebuggerStepThrough]
		public static InterfaceContext GetRootContext(this ICoreObject root)
		{
			if (root == null)
			{
				throw new ArgumentNullException("root");
			}
			return root.GetAttributeSet<IInterfaceVersionData>().Context;
		}

		[DebuggerStepThrough]
		public static bool HasRootContext(this ICoreObject root, InterfaceContext flags)
		{
			if (root == null)
			{
				return false;
			}
			return root.GetRootContext().Has(flags);
		}

		/// <summary>
		/// Check whether root is from system library
		/// </summary>
		/// <param name="root">The root to be checked</param>
		/// <returns>true if the root is from system library</returns>
		[DebuggerStepThrough]
		public static bool IsRootFromSysLib(this ICoreObject root)
		{
			return root.HasRootContext(InterfaceContext.SystemLibrary);
		}

		/// <summary>
		/// Retrieve version from root part of library or type lib element
		/// </summary>
		/// <param name="root">The root part from a library or type lib element</param>
		/// <returns>The version string or null</returns>
		public static string GetVersionOfLibraryRootPart(this ICoreObject root)
		{
			if (root == null)
			{
				return null;
			}
			// Only the text before the first ';' is returned, so "1.0.2;abc" gives "1.0.2". A null
			// version gives null.
			return root.GetAttributeSet<IInterfaceLibraryData>().Version?.Split(';')[0];
		}

		/// <summary>
		/// Check whether root is from a type library
		/// </summary>
		/// <param name="root">root to be checked</param>
		/// <returns>true if root is from a type library</returns>
		[DebuggerStepThrough]
		public static bool IsRootFromTypeLib(this ICoreObject root)
		{
			// Unlike HasRootContext, this does not guard against a null root.
			return root.GetRootContext().Has(InterfaceContext.InsideTypeLibrary);
		}

		/// <summary>
		/// Get or create new part container for a regular block
		/// </summary>
		/// <param name="target">target to get or create the part container.</param>
		/// <returns>an existing or a new part container</returns>
		public static ICoreObject GetPartContainer(this ICoreObject target)
		{
			if (target == null)
			{
				throw new ArgumentNullException("target");
			}
			// The existing container linked to the target is reused. Otherwise a new container is
			// created under the target.
			return target.GetLinkedObject(TargetBlockInterfaceContainer.InRelations.ControllerTargetData2BlockInterfaceContainer) ?? TargetBlockInterfaceContainer.CreateInstance(target.Context, target);
		}

		/// <summary>
		/// Get or create new part container for the system block library
		/// </summary>
		/// <param name="context">Use the controller context</param>
		/// <param name="blockType">Filter on block type</param>
		/// <returns>An existing or a new system library part container</returns>
		/// <exception cref="ArgumentNullException">When context is null</exception>
		public static ICoreObject GetLibraryPartContainer(this ICoreContext context, InterfaceContext blockType)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}
			return context.GetLibraryPartContainer(blockType, "_SystemLibraryPartContainer");
		}

		/// <summary>
		/// Get or create new part container for a type lib block
		/// </summary>
		/// <param name="context">context at which type lib it should be found</param>
		/// <param name="blockType">block type, so container can be provided by some filter</param>
		/// <returns>an existing or a new part container</returns>
		/// <exception cref="ArgumentNullException">When context is null</exception>
		public static ICoreObject GetTypeLibPartContainer(this ICoreContext context, InterfaceContext blockType)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}
			return context.GetLibraryPartContainer(blockType, "_TypeLibraryPartContainer");
		}

		private static ICoreObject GetLibraryPartContainer(this ICoreContext context, InterfaceContext blockType, string containerNamePostfix)
		{
			ICoreObject libraryRootContainer = GetLibraryRootContainer(context);
			// Only the Array, Struct, NamedValueType and GlobalDb bits take part in the name, so
			// other context flags map to the same container. For example, Struct with the
			// "_TypeLibraryPartContainer" postfix gives "Struct_TypeLibraryPartContainer". A
			// combined mask yields the enum's comma-separated form.
			string name = (blockType & (InterfaceContext.Array | InterfaceContext.Struct | InterfaceContext.NamedValueType | InterfaceContext.GlobalDb)).ToString() + containerNamePostfix;
			// The lookup is by name, so the name built above must stay stable, or a second
			// container is created on the next call.
			ICoreObject coreObject = libraryRootContainer.FindByName(LibraryBlockInterfaceRootContainer.BlockInterfaceContainer, name);
			if (coreObject == null)
			{
				coreObject = LibraryBlockInterfaceContainer.CreateInstance(context, libraryRootContainer);
				coreObject.SetName(name);
			}
			return coreObject;
		}

		/// <summary>
		/// Get or create new library container
		/// </summary>
		/// <param name="context">Create in the controller context</param>
		/// <returns>new or existing library container</returns>
		/// <exception cref="ArgumentNullException">When context is null</exception>
		public static ICoreObject GetLibraryRootContainer(this ICoreContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}
			IRootObjectCollection rootObjects = context.Persistence.RootObjects;
			// The container is registered among the persistence root objects under a fixed key, so
			// later calls find it again instead of creating another.
			ICoreObject coreObject = rootObjects.GetObject("BlockInterfaceContainer", false);
			if (coreObject == null)
			{
				coreObject = LibraryBlockInterfaceRootContainer.CreateInstance(context);
				rootObjects.Add("BlockInterfaceContainer", coreObject);
				coreObject.SetName("BlockInterfaceContainer");
			}
			return coreObject;
		}

		public static ICoreObject GetCardReaderPartContainer(ICoreObject target)
		{
			if (target == null)
			{
				throw new ArgumentNullException("target");
			}
			ICoreObject programBlocksFolder = target.GetProgramBlocksFolder();
			// Only the first container found among the program block folder's elements is used.
			ICoreObject coreObject = programBlocksFolder.GetFirstLinkedObject(FolderData.AggregatedElements, BlockInterfaceContainer.TypeId);
			if (coreObject == null)
			{
				coreObject = BlockInterfaceContainer.CreateInstance(programBlocksFolder.Context, programBlocksFolder);
				coreObject.SetName("BlockInterfaceContainer");
			}
			return coreObject;
		}

		#region moved from generated code

		/// <summary>
		/// Check to see if flags includes the given flag
		/// </summary>
		public static bool Has(this InterfaceLibraryFlag flags, InterfaceLibraryFlag aFlag)
		{
			// The check succeeds only when every bit of aFlag is set. A zero aFlag is always
			// reported as present.
			return (flags & aFlag) == aFlag;
		}

		public static ICoreObject GetLibElementFromRoot(this ICoreObject root, ICoreObject blockOrTarget = null, bool returnTRef = true, ICoreObject copyVersionElement = null, bool inverseDependsOn = false)
		{
			if (root == null)
			{
				throw new ArgumentNullException("root");
			}
			var target = blockOrTarget;
			if (target == null)
			{
				var context = root.GetRootContext();
				// Without a target, system library roots, or calls without a copy version element,
				// return the first library block.
				if (copyVersionElement == null || context.Has(InterfaceContext.SystemLibrary))
				{
					return root.GetFirstLinkedObject(InterfaceVersionRootData.UsedByLibraryBlocks);
				}
				// Matching by copy version element is allowed only for roots inside a type
				// library.
				if (!context.Has(InterfaceContext.InsideTypeLibrary))
				{
					throw new ArgumentException("Root part is not InsideTypeLibrary: " + root.GetName(), "root");
				}
				foreach (var item in root.EnumerateLinkedObjects(InterfaceVersionRootData.UsedByLibraryBlocks, false))
				{
					var tryCopyVersionElement = item.GetLinkedObject(CoreObject.VisiblePartInverse);
					if (DependsOnCopyVersionElement(copyVersionElement, tryCopyVersionElement, inverseDependsOn))
					{
						return item;
					}
				}
				// Reaching this point means no library block depends on the copy version element,
				// which is treated as an error rather than returning null.
				throw new NotSupportedException(root.GetName() + ": cannot find related CopyVersionElement for " + GetInfo(copyVersionElement));
			}

			// For system library roots, the library block whose target equals the given one is
			// preferred.
			if (root.GetRootContext().Has(InterfaceContext.SystemLibrary))
			{
				using (var libraryBlocks = root.GetLinkedObjects(InterfaceVersionRootData.UsedByLibraryBlocks))
				{
					foreach (ICoreObject aRoot in libraryBlocks)
					{
						if (target == aRoot.GetTarget())
						{
							return aRoot;
						}
					}
				}
			}
			if (!root.HasLinks(InterfaceVersionRootData.UsedByLibraryBlocks))
			{
				// Without library blocks, only type library roots can fall back to their user
				// block.
				return (root.IsRootFromTypeLib() ? root.GetLinkedObject(InterfaceVersionRootData.UsedByBlock) : null);
			}

			// An exact match by copy version element is tried first, then any type library element
			// below the target.
			return GetMatchingTypeLibElementBelowTarget(root, target, copyVersionElement, returnTRef, inverseDependsOn) ?? GetTypeLibElementBelowTarget(root, target, null, false);
		}

		/// <summary>
		/// in the given block interface (user block, structure from type dir, type lib element or system lib block),
		/// find for the given root the corresponding block used by this block.
		/// That is, find the block where this root was written. If it is not only this root, but also other
		/// elements or other versions of root of this type, than use the copy version element of the given contextObject
		/// to find the right block, or if there is none, compare the block names of the user roots.
		/// </summary>
		/// <param name="root">The block interface where the block should be searched for (or the lib)</param>
		/// <param name="contextObject">Some BL element from the blockinterface in which this type is used and for which
		/// the block interface is matching this root part. E.g. if root is a structure type, then this is an array,
		/// an udt, or some variable (or elementary type)</param>
		/// <returns>The corresponding block or null</returns>
		public static ICoreObject GetDependentBlockFromRoot(this ICoreObject root, ICoreObject contextObject)
		{
			if (root == null)
			{
				throw new ArgumentNullException("root");
			}
			if (contextObject == null)
			{
				throw new ArgumentNullException("contextObject");
			}
			ICoreObject targetBlock;
			ICoreObject copyVersionElement = null;
			if (!contextObject.IsTypeOf(GeneralBlockSourceData.FullName))
			{
				targetBlock = contextObject;
			}
			else
			{
				// For block sources, an already linked block or user block short-circuits the
				// whole search.
				var userBlock = (root.GetLinkedBlock() ?? root.GetLinkedObject(InterfaceVersionRootData.UsedByBlock));
				if (userBlock != null)
				{
					return userBlock;
				}
				targetBlock = contextObject.GetTarget();

				// Online objects skip the copy version element, so matching falls back to
				// comparing user root block names.
				if (!contextObject.IsOnlineObject())
				{
					copyVersionElement = GetCopyVersionElement(contextObject, false, false);
				}
			}

			var isSystemBlock = root.IsRootFromSysLib();

			ICoreObject foundRoot = null;
			using (var collection = root.GetLinkedObjects(InterfaceVersionRootData.UsedByLibraryBlocks, GetLinkedObjectsFlags.ReverseOrder))
			{
				// This walks from the highest index down to zero over a collection fetched with
				// ReverseOrder. The first match in this walk wins, so changing either the flag or
				// the loop direction changes which root is returned.
				for (int i = collection.Count - 1; i >= 0; --i)
				{
					var aRoot = collection[i];
					if (targetBlock != aRoot.GetTarget())
					{
						// The first type-library root found on another target is remembered. It
						// becomes the fallback for the final lookup when nothing on the requested
						// target matches.
						if (foundRoot == null && IecplUtilities.IsInsideTypeLibrary(aRoot))
						{
							foundRoot = aRoot;
						}
						continue;
					}

					if (isSystemBlock)
					{
						return aRoot;
					}

					// With at most two entries there is one user block and one type library
					// element, so the root on the target is unambiguous.
					if (collection.Count <= 2)
					{
						// there is only one UserBlock + 1 TypeLibElement
						return aRoot;
					}

					if (copyVersionElement != null)
					{
						var baseCopyVersionElement = GetCopyVersionElement(aRoot, false, false);
						if (DependsOnCopyVersionElement(copyVersionElement, baseCopyVersionElement, false))
						{
							return aRoot;
						}
					}
					else // copyVersionElement == null => match by user root
					{
						var userRoot = aRoot.GetUserRootPart();
						if (userRoot == null)
						{
							// cannot check
							return aRoot;
						}

						if (userRoot.GetRootData().BlockName == root.GetRootData().BlockName)
						{
							return aRoot;
						}

						// If no other version exists below the target, this root is the only
						// candidate even though the block names differ.
						if (!HasAnotherVersionBelowTarget(aRoot, targetBlock))
						{
							return aRoot;
						}
					}
				}

				// only one UserBlock + 1 TypeLibElement
				if (collection.Count <= 2)
				{
					// This returns null only when there is no copy version element, or when the
					// one found with the first flag set matches the one used in the search.
					// Otherwise the type library lookup below still runs.
					if (copyVersionElement == null || GetCopyVersionElement(contextObject, true, false) == copyVersionElement)
					{
						return null;
					}
				}
			}

			// did not found anything in the UserBlocks:
			return GetTypeLibElementBelowTarget(root, targetBlock, foundRoot, true);
		}

		/// <summary>
		/// Get the internal block interface of a block
		/// </summary>
		/// <param name="block">The block</param>
		/// <returns>the internal block interface or null</returns>
		public static IBLBlockInterfaceInternal GetBlockInterfaceInternal(this ICoreObject block)
		{
			return block.GetBlockInterface<IBLBlockInterfaceInternal>();
		}

		#region from structure root

		/// <summary>
		/// Parse lib reference (typeName), where reference can be prefixed with session key or reference key.
		/// </summary>
		/// <param name="typeName">The type name to parse</param>
		/// <returns>parsed lib reference</returns>
		public static LibBlockRef ParseLibBlockRefV13(string typeName)
		{
			if (string.IsNullOrEmpty(typeName))
			{
				return null;
			}
			// The ":SAO=" marker takes priority. When it is present, six characters are removed
			// from the marker position and the ":FBT" check is skipped.
			var pos = typeName.IndexOf(":SAO=", StringComparison.Ordinal);
			if (pos >= 0)
			{
				typeName = typeName.Remove(pos, 6);
			}
			else
			{
				// The last ":FBT" is dropped only when it does not start ":FBTREF". The length
				// test stops Substring from reading past the end when ":FBT" sits within the last
				// six characters.
				pos = typeName.LastIndexOf(":FBT", StringComparison.Ordinal);
				// If "X:FBTREF" is the input, the name is kept as is, while "X:FBT" becomes "X".
				if (pos >= 0 && (typeName.Length < pos + 7 || typeName.Substring(pos, 7) != ":FBTREF"))
				{
					typeName = typeName.Remove(pos, 4);
				}
			}
			return LibBlockRef.ParseReference(typeName);
		}

		/// <summary>
		/// Create a version element name without session key from an internal name
		/// </summary>
		/// <param name="block">The block for which the version element should be constructed.</param>
		/// <param name="locked">A prefix indicating that the version element is locked and can not be overloaded by another version</param>
		/// <param name="guid">A new guid string if it should be passed used</param>
		/// <returns>internal name without key</returns>
		public static string MakeVersionElementName(ICoreObject block, bool locked = false, string guid = null)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}
			// The locked prefix "_BIVE:" differs from the normal one only by the leading
			// LockedPrefix character.
			var prefix = locked ? VersionElementPrefixLocked : VersionElementPrefix;
			var name = GetBlockNameForVersionElement(block);
			var separator = GuidSeparator.ToString();
			// Without a guid argument, every call produces a different name. Pass the guid to
			// rebuild a stable name.
			var stableGuid = guid ?? System.Guid.NewGuid().ToString();
			// For example, block "Motor" gives "BIVE:Motor/" followed by a 36-character guid. At
			// most the 58 name characters lie between the prefix and the separator.
			return prefix + name + separator + stableGuid;
		}

		/// <summary>
		/// Construct a name for the version element according to the block name.
		/// If the block name is to long, the end of the name is cut off
		/// </summary>
		/// <param name="block">The block for which the version element name is needed.</param>
		/// <returns>The base name</returns>
		public static string GetBlockNameForVersionElement(ICoreObject block)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}
			var name = block.GetName();
			// Names longer than MaxBlockNameLength are cut, so a 70-character name keeps only its
			// first 58 characters. Two blocks with the same first 58 characters therefore share
			// this base name.
			if (name.Length > MaxBlockNameLength)
			{
				return name.Substring(0, MaxBlockNameLength);
			}
			return name;
		}

		/// <summary>
		/// Create new guid for root on copy pasting the subaggregate. Parts must be udated afterwards.
		/// The existing guid will be kept when the core attributes are constant (e.g. in library blocks)
		/// </summary>
		/// <param name="block">the block to be copied pasted </param>
		/// <param name="root">the aggregate root to be updated (when not constant</param>
		/// <remarks>
		/// This will not work when the block has no name
		/// </remarks>
		private static void CreateNewGuidForRootOnCopy(ICoreObject block, ICoreObject root)
		{
			var attributes = root.GetCoreAttributes();
			// Constant attributes, as in library blocks, keep their existing name and guid.
			if (!attributes.IsConstant)
			{
				var newName = MakeVersionElementName(block);
				attributes.Name = newName;
				// Subpart names are renamed after the root so they follow the new root name.
				UpdateOwnSubPartNames(root, newName, false);
			}
		}


		#endregion from structure root
		#endregion

		#endregion Public Methods
	}
}
