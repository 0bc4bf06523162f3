namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage {
	using System;

	using Siemens.Automation.Basics.Collections.Generic;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Automation.ObjectFrame.Extensions;
	using Siemens.Automation.ObjectFrame.Meta;

	using Siemens.Welrator.Lang.Consistency;
	using Siemens.Welrator.Lang.Model.Blocks;
	using Siemens.Welrator.Lang.Model.Structures;
	using Siemens.Welrator.Lang.PLInternal.BlockInterface;
	using Siemens.Welrator.Lang.Toolbox;

	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

	/// <summary>
	/// This class handles the workflow of the "freeing" or "releasing" of a version element.
	/// </summary>
	/// <threadsafety static="true" instance="false"/>
	internal class VersionElementWorkflowHandler: IVersionElementWorkflowHandler {
		/// <inheritdoc/>
		public void ReleaseVersionElement(ICoreObject root) {
			if (root == null) {
				throw new ArgumentNullException("root");
			}

			// remove parts that are used only by this instance
			if (root.HasLinks(InterfaceVersionRootData.UsedByVersions)) {
				return;
			}

			if (root.HasLinks(InterfaceVersionRootData.UsedBySnapshotData)) {
				return;
			}

			if (root.HasLinks(InterfaceVersionRootData.UsedByIdentManager)) {
				return;
			}

			// Is the related block alive?
			ICoreObject coBlock = root.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
			// A live block only drops its version-element link here; the root itself is not
			// deleted in this call.
			if (coBlock != null) {
				coBlock.RemoveLink(BlockInterfaceBaseData.BlockToVersionElements, root);
				return;
			}

			if (root.HasLinks(InterfaceVersionRootData.UsedByLibraryBlocks)) {
				return;
			}

			// Reached only when no user or link holds the root any more.
			DeleteVersionElement(root);
		}


		/// <inheritdoc/>
		public void DeleteVersionElement(ICoreObject root, PEHashSet<ICoreObject> deferredToDeleteParts = null) {
			DeletePartCollector.Run(root, deferredToDeleteParts);
		}


		/// <inheritdoc/>
		public ICoreObject GetFreeVersionElement(IStorageManager manager, IXmlPartBase partToUpdate = null, bool keepConstantState = false) {
			// Parts of a shadow storage manager must never be changed, so this is rejected
			// outright.
			if (manager is StorageManagerShadow) {
				throw new ArgumentException(string.Format("cannot update parts in a Shadow-BL: {0}", manager));
			}

			IDeclaration decl = manager.Declaration;
			IXmlPartRoot root = manager.Root;
			ICoreObject rootOrigin = root.PartCoreObject;

			//Dont create new versions in IDBs!!
			if (decl.IsInstanceDB) {
				// Instance DBs never get a new version. The existing root is returned, or null
				// when a single part was asked for, only in read-only classic PLCs or in a
				// conversion where the root has no block. Any other change throws.
				if (decl.IsClassicPLC && decl.IsUnlockReadOnly) {
					if (partToUpdate != null) {
						return null;
					}

					return rootOrigin;
				}

				if (BlockInterfaceContext.IsProjectConvertActive && !rootOrigin.HasLinks(InterfaceVersionRootData.UsedByBlock)) {
					// IDBs may be migrated during downgrade
					if (partToUpdate != null) {
						return null;
					}

					return rootOrigin;
				}

				throw new NotSupportedException($"{decl}: cannot change data of the source block of this IDB");
			}

			// Returns null when the declaration lies inside a type library and skipping is turned
			// on, either by context or by an active check-and-repair.
			if (SkipFreeVersionElementInsideTypeLibrary(decl)) {
				return null;
			}

			decl.LoadUndoManager();

			// VERY CAREFUL!!
			// We already have a VersionElement. If the SPL Developer works on ONLY the COs in this VersionElement
			// but not using the BlockInterface OMSPs (like ExtensionPart-Access), no new VersionElement is generated from CO level!!
			// So we take here over the responsibility to generate a new VersionElement from those changes within
			// a new created BlockInterface OMSP (Savepoint).
			ICoreAttributes attributes = rootOrigin.GetCoreAttributes();

			// A constant root is reused in place where possible; otherwise a copy is made and the
			// part root is pointed at it. A root that is not constant is already editable and is
			// kept.
			if (attributes.IsConstant && !TryReuseVersionElement(attributes, decl, keepConstantState)) {
				// Attach a new Version to the BL instead of current
				rootOrigin = CreateFreeVersionElement(rootOrigin, decl, keepConstantState);
				root.PartCoreObject = rootOrigin;
			} else {
				rootOrigin.ResetBusinessLogic("BlockInterface.Factory");
				// check whether current part doesn't need to be changed
				if (partToUpdate != null && !partToUpdate.IsVirtual && (partToUpdate.PartCoreObject.GetLinkCount(InterfacePartData.UsedByVersions) <= 1)) {
					return null;
				}
			}

			return rootOrigin;
		}

		/// <inheritdoc/>
		public void LockVersionElement(ICoreObject root, ICoreObject sourceBlock = null, bool checkSourceId = false) {
			ICoreAttributes attributes = root.GetCoreAttributes();

			string name = attributes.Name;
			ICoreObject coBlock;
			if (!attributes.IsConstant) {
				// Refresh name before freeze to avoid a wrong name in version element:
				// e.g. Direct after freeze the type of block element is changed, then the type of the version element
				// was not changed.
				name = "_" + name;
				if (checkSourceId && sourceBlock != null) {
					// The root may not have a source block if in the meantime it has become part of a type lib
					string sourceId = InterfaceModelHelper.GetRootData(root).SourceObjectID;
					if (sourceId.IsNotEmpty()) {
						// A differing source id means the root was copied from another block. The
						// locked name is rebuilt from that block and the private sub-part names
						// are renamed to match.
						if (sourceBlock.Id.ToString() != sourceId) {
							IDeclaration sourceDecl = Siemens.Welrator.Lang.BlockInterface.Utilities.GetDeclaration(sourceBlock);
							name = GetVersionElementName(sourceDecl, true);
							UpdateOwnSubPartNames(root, name);
						}
					}
				}
			} else {
				//check whether the more up-to-date or not
				if (IsRootUpToDate(root)) {
					return;
				}

				// this is the continuation of an interrupted freeze, as e.g. in the second phase of project conversion
				if (!name.StartsWith('_'.ToString())) {
					name = "_" + name.Substring(1);
				}
			}

			// An explicit source block takes precedence over the block linked to the root.
			coBlock = sourceBlock ?? root.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
			if (coBlock != null) {
				SetBlockAttributesToInterfaceVersionRoot(coBlock, root, false, name);
				if (!BlockInterfaceContext.IsCreateSysLibActive) {
					InterfaceModelHelper.SetBlockToVersionElementLink(coBlock, root);
					IDeclaration declBlock = Siemens.Welrator.Lang.BlockInterface.Utilities.GetDeclaration(coBlock);
					// The tracking guid is refreshed only for blocks whose interface is not
					// frozen.
					if (!declBlock.IsFreezedInterface) {
						declBlock.StorageManager.TrackingGuidManager?.RefreshTrackingGuid();
					}
				}

				root.ResetBusinessLogic("BlockInterface.Factory");
			}
		}


		/// <inheritdoc/>
		public void SetBlockAttributesToInterfaceVersionRoot(ICoreObject block, ICoreObject root, bool onlyTimestamps = false, string name = "") {
			// prepare cloning for our unnamed coroots
			InterfaceModelMeta.Prepare(root);

			IAttributeSetInfo versionDataMeta = InterfaceModelMeta.VersionDataInfo;
			ITimestampData srcTimestamps = block.GetAttributeSet<ITimestampData>();

			// Capacity 9 covers the five timestamps and up to four of the other attributes. With
			// the DB state attribute the list grows past it.
			var infoList = new System.Collections.Generic.List<AttributeValueInfo>(9);

			if (!onlyTimestamps) {
				IAttributeSetInfo attsInfo = InterfaceModelMeta.CoreAttributesInfo;

				infoList.Add(new AttributeValueInfo(attsInfo, "Name", name));
				infoList.Add(new AttributeValueInfo(attsInfo, "IsConstant", true));
				infoList.Add(new AttributeValueInfo(versionDataMeta, "SourceObjectID", block.Id.ToString()));
				INamespaceInfo declInfo = (INamespaceInfo)Siemens.Welrator.Lang.BlockInterface.Utilities.GetDeclaration(block);
				infoList.Add(new AttributeValueInfo(versionDataMeta, "BlockName", declInfo.FullyQualifiedName));
				infoList.Add(new AttributeValueInfo(versionDataMeta, "HasNamespace", declInfo.HasNamespace));
				// Do not set the following attributes if the block is a DB!
				if (!block.IsTypeOf(DataBlockData.FullName)) {
					IMakeData makeData = block.GetAttributeSet<IMakeData>();
					// must avoid ReadOnly flag in VersionElement to prevent problems in overwriting the VE contents
					InterfaceState state = makeData.InterfaceState & ~InterfaceState.RuntimeCritical;
					infoList.Add(new AttributeValueInfo(versionDataMeta, "State", state));
				}
			}

			infoList.Add(new AttributeValueInfo(versionDataMeta, "InterfaceModified", srcTimestamps.InterfaceModified));
			infoList.Add(new AttributeValueInfo(versionDataMeta, "StructureModified", srcTimestamps.StructureModified));
			infoList.Add(new AttributeValueInfo(versionDataMeta, "ParameterModified", srcTimestamps.ParameterModified));
			infoList.Add(new AttributeValueInfo(versionDataMeta, "OMSpTypeModified", srcTimestamps.OMSpTypeModified));
			infoList.Add(new AttributeValueInfo(versionDataMeta, "OffsetModified", srcTimestamps.OffsetRelevantModified));

			root.SetAttributes(infoList.ToArray());
		}

		/// <inheritdoc/>
		public string GetVersionElementName(IDeclaration decl, bool locked = false) {
			return InterfaceModelHelper.MakeVersionElementName(decl.CoreObject, locked);
		}

		/// <inheritdoc/>
		public void UpdatePartVersionized(IXmlPartBase part) {
			// During project conversion no free version element is requested, and the part is
			// always cloned when shared.
			bool callPartDidClone = true;
			// do not copy part when importing a library
			if (!BlockInterfaceContext.IsProjectConvertActive) {
				if (!part.Has(InterfacePartFlag.VersionElementUpdated) || part.PartCoreObject.GetTarget() == null) {
					// Body parts of instance DBs are never versioned here.
					if (part.Kind == InterfacePartKind.Body && part.StorageManager.Declaration.IsInstanceDB) {
						return;
					}

					ICoreObject newPart = GetFreeVersionElement(part.StorageManager, part);
					// A null result means the current part may stay as it is, so the clone below
					// must still check the usage count.
					callPartDidClone = newPart == null;
				}
			}

			ClonePartObject(part, callPartDidClone);
		}

		/// <inheritdoc/>
		public void UpdateValuePartVersionized(Extensions.ValuesExtensionPartBase valuePart) {
			if (valuePart == null) {
				throw new ArgumentNullException("valuePart");
			}

			bool? createNewRootVersion = valuePart.StorageManager.CreateNewRootVersion;
			// With no explicit setting, a new root version is made for non-DBs only. A part shared
			// by more than one version is always versioned, so the other users keep their data.
			if ((createNewRootVersion ?? !valuePart.Declaration.IsDB)
				|| (valuePart.PartCoreObject != null && valuePart.PartCoreObject.GetLinkCount(InterfacePartData.UsedByVersions) > 1)) {
				UpdatePartVersionized(valuePart);
			}
		}


		/// <inheritdoc/>
		public void AdaptVersionElementName(IDeclaration decl, ICoreObject curRoot = null) {
			ICoreObject rootToCheck = curRoot ?? decl.StorageManager.RealRootObject;
			if (rootToCheck == null) {
				return;
			}

			// Type library instances are re-instantiated instead of renamed.
			if (!RenameTypeLibElement(decl, rootToCheck)) {
				RenameRoot(decl, rootToCheck);
			}
		}

		private bool SkipFreeVersionElementInsideTypeLibrary(IDeclaration decl) {
			if (!BlockInterfaceContext.SkipNewVersionElementsInsideTypeLibrary
				&& !ActionContext<CheckAndRepairContext>.IsActive) {
				return false;
			}

			return IecplUtilities.IsInsideTypeLibrary(decl.CoreObject);
		}

		private bool TryReuseVersionElement(ICoreAttributes versionData, IDeclaration decl, bool keepConstantState) {
			ICoreObject rootOrigin = ((IAttributeSet)versionData).CoreObject;

			// Reuse is only possible when no other version, identity manager or live block
			// arrangement still depends on the current content. Snapshot links block reuse only
			// when the constant state is given up.
			if (rootOrigin.HasLinks(InterfaceVersionRootData.UsedByVersions)
				|| rootOrigin.GetLinkedObject(InterfaceVersionRootData.UsedByBlock) == null
				|| rootOrigin.HasLinks(InterfaceVersionRootData.UsedByIdentManager)
				|| (!keepConstantState && rootOrigin.HasLinks(InterfaceVersionRootData.UsedBySnapshotData))) {
				return false;
			}

			versionData.Name = GetVersionElementName(decl, keepConstantState);
			versionData.IsConstant = keepConstantState;
			rootOrigin.ResetBusinessLogic("BlockInterface.Factory");

			// The reused root is no longer a frozen version of the block, so its link to the block
			// is dropped.
			rootOrigin.RemoveLinks(InterfaceVersionRootData.VersionElementToBlock);
			return true;
		}

		private ICoreObject CreateFreeVersionElement(ICoreObject originalVersionElement, IDeclaration decl, bool keepConstantState) {
			ICoreObject newRoot;
			ICoreObject coBlock = decl.CoreObject;
			if (originalVersionElement.GetLinkedObject(InterfaceVersionRootData.UsedByBlock) == null) {
				// This situation is occurring if the version element was never linked to a block interface -
				// this is the case for type library elements.
				if (InterfaceModelHelper.IsRootFromSysLib(originalVersionElement) && !decl.IsFreezedInterface) {
					// Do not apply NotSupportedException, because brakes EXCEL Import
					throw new BlockInterfaceException($"{decl}: must not rewrite a root part from a system library element!");
				}

				ICoreObject partContainer = XmlPartUtility.GetPartContainer(decl);
				newRoot = partContainer.CopyObject(originalVersionElement);
			} else {
				// The link to the original is removed before the copy and added back after it, so
				// the copy does not take the block's version-element link along. The original
				// stays registered as a version element of the block.
				coBlock.RemoveLink(BlockInterfaceBaseData.BlockToVersionElements, originalVersionElement);

				// Unlinked here; only the new root is attached as the current interface
				// afterwards.
				coBlock.RemoveLink(BlockInterfaceBaseData.CurrentInterface, originalVersionElement);
				ICoreObject parent = originalVersionElement.GetParent();
				newRoot = parent.CopyObject(originalVersionElement);
				coBlock.AddLink(BlockInterfaceBaseData.BlockToVersionElements, originalVersionElement);
			}

			coBlock.AddLink(BlockInterfaceBaseData.CurrentInterface, newRoot);

			ICoreAttributes attributes = newRoot.GetCoreAttributes();
			attributes.Name = GetVersionElementName(decl, keepConstantState);
			attributes.IsConstant = keepConstantState;

			RepairUsedPartAsInCopySource(originalVersionElement, newRoot);
			return newRoot;
		}

		/// <summary>
		/// MR 22707: Assure that a UAD part that had been used as part of the copy source of a DB remains part of the copy target DB if the name changes.
		/// </summary>
		/// <param name="oldRoot"></param>
		/// <param name="newRoot"></param>
		private void RepairUsedPartAsInCopySource(ICoreObject oldRoot, ICoreObject newRoot) {
			if (oldRoot == null) {
				throw new ArgumentNullException("oldRoot");
			}

			if (newRoot == null) {
				throw new ArgumentNullException("newRoot");
			}

			// Applies only while copying and only to roots that are linked to a block.
			if (!BlockInterfaceContext.IsCopyActive || !oldRoot.HasLinks(InterfaceVersionRootData.VersionElementToBlock)) {
				return;
			}

			using (ICoreObjectCollection oldParts = InterfaceModelHelper.GetParts(oldRoot))
			using (ICoreObjectCollection newParts = InterfaceModelHelper.GetParts(newRoot)) {
				for (int i = 0; i < oldParts.Count; i++) {
					ICoreObject part = oldParts[i];
					// Only nested version roots are carried over, at the same index as in the
					// source, so an embedded UAD survives a renamed copy. Both part lists must
					// have matching order and length.
					if (part != null && part.IsExactTypeOf(InterfaceVersionRootData.TypeId)) {
						newParts[i] = part;
					}
				}
			}
		}

		private void RenameRoot(IDeclaration decl, ICoreObject root) {
			if (!ModelHelper.HasNameRelevantChange(decl, root, out string newName, out bool hasNamespaceChange)) {
				return;
			}

			if (!decl.IsInstanceDB) {
				IXmlPartRoot xmlRoot = decl.RootPart;
				// We have to place the content of root into a free version element. This implies that any instance of root that is the
				// root of a UDT or something similar will not be renamed.
				GetFreeVersionElement(xmlRoot.StorageManager, null, true);
				root = xmlRoot.PartCoreObject;
			}

			ModelHelper.SetBlockNameToRoot(decl.CoreObject, root, newName, hasNamespaceChange);
			XmlPartUtility.ResortIntoMakeSequenceWhenTRefResolved(decl, root);
		}

		private bool RenameTypeLibElement(IDeclaration decl, ICoreObject root) {
			ICoreObject coBlock = decl.CoreObject;

			if ((coBlock.GetLinkedObject(CoreObject.IsInstanceOf) == null)
				|| (root.GetTarget() != null)) {
				return false;
			}

			ModelHelper.InstantiateTypeLibElement(decl, root);

			return true;
		}

		private void UpdateOwnSubPartNames(ICoreObject root, string rootName) {
			// Delete the beginning part of the root name up to, but excluding, the first ':'
			string ending = rootName.Substring(rootName.IndexOf(':'));
			using (ICoreObjectCollection parts = root.GetLinkedObjects(InterfaceVersionRootData.UsedParts, GetLinkedObjectsFlags.SingleLevelRO)) {
				foreach (ICoreObject part in parts) {
					if (part != null && !part.IsExactTypeOf(InterfaceVersionRootData.TypeId)) {
						// this line is a PrivateCopy of another VE and we have to rename the reference to our new name
						ICoreAttributes cardinalityAttributes = part.GetCoreAttributes();
						string oldName = cardinalityAttributes.Name;
						// Keeps the text before the first ':' found from index 6 on, then appends
						// the new ending and the old suffix from the last '#'. The name must hold
						// a ':' at or after index 6 and a '#', otherwise Substring throws.
						cardinalityAttributes.Name = oldName.Substring(0, oldName.IndexOf(':', 6)) + ending + oldName.Substring(oldName.LastIndexOf('#'));
					}
				}
			}
		}

		private bool IsRootUpToDate(ICoreObject root) {
			if (BlockInterfaceContext.IsCreateSysLibActive) {
				return true;
			}

			// With no linked block, a library element counts as up to date only while library
			// blocks still use it.
			ICoreObject block = InterfaceModelHelper.GetLinkedBlock(root);
			if (block == null) {
				// if we have updated a Type-Library element, its Root has to be checked if we don't want to
				// update Type-Library elements in every project check. But we have to be careful: before
				// a Type-Library element can be instantiated again or saved to the library it has to be updated!
				// Else its version is outdated and the instances can not be updated properly.
				return root.HasLinks(InterfaceVersionRootData.UsedByLibraryBlocks);
			}

			IInterfaceVersionData versionData = InterfaceModelHelper.GetRootData(root);
			ITimestampData timestamps = block.GetAttributeSet<ITimestampData>();

			// Only the interface timestamp decides whether the root is up to date.
			return versionData.InterfaceModified == timestamps.InterfaceModified;
		}

		private void ClonePartObject(IXmlPartBase part, bool checkUsageCount = true) {
			if (part is XmlPartRoot) {
				return;
			}

			ICoreObject coNewPart = part.PartCoreObject;
			if (coNewPart == null) {
				return;
			}

			// A part used by at most one version is owned by this root and is edited in place.
			if (checkUsageCount && coNewPart.GetLinkCount(InterfacePartData.UsedByVersions) <= 1) {
				return;
			}

			ICoreObject coOldRoot = part.StorageRootPart.PartCoreObject;
			ICoreObject coContainer = coOldRoot.GetParent();

			ICoreObject coClone;
			// During conversion the clone goes through CopyParams under the InterfaceParts
			// relation instead of a direct CopyObject.
			if (BlockInterfaceContext.IsProjectConvertActive) {
				CopyParams copyPara = new CopyParams(coContainer);
				copyPara.Add(new[] { coNewPart }, BlockInterfaceContainerBase.InterfaceParts);
				coClone = coContainer.Context.CopyObjects(copyPara)[0];
			} else {
				coClone = coContainer.CopyObject(coNewPart);
			}

			using (ICoreObjectCollection parts = InterfaceModelHelper.GetParts(coOldRoot)) {
				// The clone takes the shared part's slot in the root's part list. The part must be
				// in that list, since IndexOf returns -1 otherwise.
				int idx = parts.IndexOf(coNewPart);
				parts[idx] = coClone;
			}

			// Set part reference in case its part name has changed
			part.PartCoreObject = coClone;
		}

		/// <summary>
		/// Initializes a new instance of the VersionElementWorkflowHandler class.
		/// </summary>
		public VersionElementWorkflowHandler() {
		}

		#region Singleton management
		/// <summary>
		/// This property lets this class to be used as singleton.
		/// </summary>
		/// <value>the only instance of this class</value>
		internal static IVersionElementWorkflowHandler Instance { get; } = new VersionElementWorkflowHandler();
		#endregion
	}
}
