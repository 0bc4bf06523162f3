using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Toolbox = Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    /// <summary>
    /// <para>
    /// Defines a static class which offers a method for creating a copy of a specified core object by calling <see cref="CreateCopyObject"></see> method.
    /// </para>
    /// </summary>
    public static class CreateCopy
    {
        /// <summary>
        /// Creates the copy with its children first and only then adds the interface parts, because
        /// CopyBlockInterfaceParts needs the copy's target and transient state. Interface parts
        /// found among the children are skipped during the first pass and handled only here.
        /// </summary>
        public static ICoreObject CreateCopyObject(ICoreObject sourceObject, ICoreObject parent)
        {
            var copy = CreateCopyObject(sourceObject, parent, RelationId.InvalidId);
            CopyBlockInterfaceParts(sourceObject, copy);
            return copy;
        }

        /// <summary>
        /// This method is a generalized methode for crating a copy of a core object including contained children. Interface parts among the children are not copied.
        /// </summary>
        /// <param name="sourceObject">The block or other coreObject which should be copyed.</param>
        /// <param name="parent">The parent object below the copy shoud be created.</param>
        /// <param name="relId">The relation id for the copy relativ to the parent.</param>
        /// <param name="forceTransient">Forces the copy to be transient.</param>
        /// <returns>Copy of a block or other coreObject in the frame work context.</returns>
        private static ICoreObject CreateCopyObject(ICoreObject sourceObject, ICoreObject parent, RelationId relId, bool forceTransient = false)
        {
            // Both arguments are checked before anything is created, so a null never leaves a
            // half-built copy below the parent.
            if (sourceObject == null)
            {
                throw new ArgumentNullException(nameof(sourceObject));
            }

            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }

            var createParams = new CreateParams
            {
                // objects are created with unique namesn as long as nothing else is specified.
                // In other ways the CREATE fails.
                MakeUnique = false,
                // A copy should be Transient if its parent is transient. This is necessary for copying a program in step7 PG
                Transient = forceTransient || parent.IsTransient,
                ChildRelationId = relId,
                Initializer = GenerateInitializer(sourceObject)
            };

            IObjectTypeInfo creationType = GetCreationType(sourceObject);

            ICoreObject copy = parent.Context.CreateInstance(creationType, parent, createParams);

            // This type info is used below only to filter the source's relations when looking for
            // the relation that holds a CoreText child.
            var attributeIds = sourceObject.Context.Meta.GetObjectType(CoreText.FullName);

            using (var allChildren = sourceObject.GetLinkedObjects(CoreObject.Children, GetLinkedObjectsFlags.OwnChildrenOnly))
            {
                // This process is recursive, but we can't use ICoreObjectCopy.Copy() trivially, 
                // either, since the source and the target may live in different model contexts 
                // (SimaticDocument vs. DataModel).
                // Hence this ugly hack.

                // Copy also the sub-tree of children, since the later algorithms need the children.
                foreach (ICoreObject child in allChildren)
                {
                    // InvalidId means the child is created under the default child relation of the
                    // copy; only the branches below choose a specific relation.
                    RelationId childRelationId = RelationId.InvalidId;
                    IObjectTypeInfo childType = child.GetObjectType();

                    if (childType.Id == CoreText.TypeId)
                    {
                        // determine relation id

                        IRelationInfoCollection sourceChildRelations = sourceObject.GetObjectType().GetRelations(attributeIds);

                        // Only deep relations are searched, and the first one that owns the child
                        // wins. If none owns it, the child falls back to InvalidId.
                        foreach (IRelationInfo relationInfo in (IEnumerable)sourceChildRelations)
                        {
                            if (!relationInfo.IsDeep)
                            {
                                continue;
                            }

                            using (var linkedObjects = sourceObject.GetLinkedObjects(relationInfo.Id, GetLinkedObjectsFlags.OwnChildrenOnly))
                            {
                                if (linkedObjects.Contains(child.Id))
                                {
                                    childRelationId = relationInfo.Id;
                                    break;
                                }
                            }
                        }
                        // special handling for CoreText children: use their relation id
                    }
                    else if (childType.Id == InterfacePartData.TypeId)
                    {
                        // special handling for interface parts (don't copy)
                        continue;
                    }
                    else if (childType.Id == IdentBaseData.TypeId)
                    {
                        // special handling for IdentBase objects (`Ident` or `VirtualIdent`):
                        // These objects aren't direct children of a block, but linked by the 
                        // container `IdentContainer`
                        childRelationId = IdentContainerData.IdentCoreObjects;
                    }
                    else if (child.IsTypeOf(IdentContainerData.FullName))
                    {
                        // special handling for IdentContainers:
                        // remove already existing IdentContainers, since PLCLIB and simulator has no code 
                        // to manage multiple IdentContainers for a block
                        Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities.IdentManagerStaticHelper.RemoveExistingIdentContainerAtCopiedObject(copy, child);
                        childRelationId = IdentContainerData.CoreObject2IdentContainer;
                    }

                    // The recursion passes no forceTransient, so children are transient only if
                    // the copy itself is transient.
                    ICoreObject copiedChildren = CreateCopyObject(child, copy, childRelationId);

                    // The link is added after the child has been created, because the interface
                    // comments part needs a copied object to point at.
                    if (childType.Id == InterfaceCommentsPartData.TypeId)
                    {
                        // special handling for interface comments: since the interface comment is the 
                        // variable replacement syntax, it must not be a child of the block interface,
                        // but the code block must have an explicit link to it called `InterfaceComment`.
                        copy.AddLink(BlockInterfaceBaseData.InterfaceComments, copiedChildren);
                    }
                }
            }

            return copy;
        }

        /// <summary>
        /// This method copys the interface part for a copyed code block.
        /// </summary>
        /// <param name="sourceObject">The code block or a other object</param>
        /// <param name="copyObject">The copy of the code block</param>
        private static void CopyBlockInterfaceParts(ICoreObject sourceObject, ICoreObject copyObject)
        {
            if (sourceObject == null)
            {
                throw new ArgumentNullException(nameof(sourceObject));
            }

            if (copyObject == null)
            {
                throw new ArgumentNullException(nameof(copyObject));
            }

            // test if block interface is in a library
            ICoreObject rootpart = Siemens.Welrator.Lang.PLInternal.BlockInterface.InterfaceModelHelper.GetUserRootPart(sourceObject);

            // With no user root part the interface is taken as living in a library. The library
            // root part is copied into the library part container of the copy's context and linked
            // as CurrentLibraryInterface, not as CurrentInterface.
            if (rootpart == null)
            {
                //copy the block interface and refine a reference to plc programm library
                rootpart = Siemens.Welrator.Lang.PLInternal.BlockInterface.InterfaceModelHelper.GetLibraryRootPart(sourceObject);

                ICoreObject libPartContainer = Siemens.Welrator.Lang.PLInternal.BlockInterface.InterfaceModelHelper.GetLibraryPartContainer(copyObject.Context,
                                                        Siemens.Welrator.Lang.PLInternal.BlockInterface.InterfaceModelHelper.GetRootContext(rootpart));

                ICoreObject copyLib = libPartContainer.CopyObject(rootpart);
                copyObject.AddLink(BlockInterfaceBaseData.CurrentLibraryInterface, copyLib);
                return;
            }

            ICoreObject container = copyObject.GetTarget();

            //does the block live in a Step7 environment?
            if (container.IsTypeOf(Siemens.Automation.DomainModel.CardReaderSlotData.FullName))
            {
                //we have to go underneath the station and then the address `Program blocks`
                IObjectTypeInfo blockInterfaceType = container.Context.Meta.GetObjectType(BlockInterfaceContainer.TypeId);
                // The first block interface container in the program blocks folder is reused. One
                // is created only when the folder has none, so repeated copies share a container.
                ICoreObject programBlockFolder = container.GetProgramBlocksFolder();
                using (var bifList = programBlockFolder.GetLinkedObjects(CoreObject.Children, blockInterfaceType, GetLinkedObjectsFlags.OwnChildrenOnly))
                {
                    container = bifList.Count >= 1 ? bifList[0] : BlockInterfaceContainer.CreateInstance(container.Context, programBlockFolder);
                }
            }
            else
            {
                container = Siemens.Welrator.Lang.PLInternal.BlockInterface.InterfaceModelHelper.GetPartContainer(container);
            }

            // The copy's transient flag is passed down so interface parts match the block they
            // belong to.
            ICoreObject copyPart = CopySubParts(rootpart, container, copyObject.IsTransient);
            copyObject.AddLink(BlockInterfaceBaseData.CurrentInterface, copyPart);
        }

        /// <summary>
        /// This method copys the interface part for a copyed code block recusive.
        /// </summary>
        /// <param name="sourceRoot">The sourceRoot whioch should copyed.</param>
        /// <param name="container">The container holds the new copy objects</param>
        /// <returns>The copy of the BlockInterface part</returns>
        private static ICoreObject CopySubParts(ICoreObject sourceRoot, ICoreObject container, bool forceTransient)
        {
            // Interface parts are copied through the same routine as blocks, so their own
            // InterfacePartData children are skipped as well; sub parts are linked through
            // UsedParts instead.
            ICoreObject copyRoot = CreateCopyObject(sourceRoot, container, RelationId.InvalidId, forceTransient);

            if (copyRoot.IsExactTypeOf(InterfacePartData.TypeId))
            {
                //a plain interface part doesn't have sub parts.
                return copyRoot;
            }

            using (var partList = Siemens.Welrator.Lang.PLInternal.BlockInterface.InterfaceModelHelper.GetParts(sourceRoot))
            {
                foreach (ICoreObject part in (IEnumerable)partList)
                {
                    // A null part still causes a link to be added and then removed again, instead
                    // of being ignored. The copied root therefore touches its UsedParts field even
                    // when a part is missing.
                    if (part == null)
                    {
                        //The field UsedParts is simulated, and it is an error to ask for a link to `null`.
                        //Accordingly, we need a dummy copy of ourselves
                        copyRoot.AddLink(InterfaceVersionRootData.UsedParts, copyRoot);
                        //and then remove it again (if it's real!)
                        copyRoot.RemoveLink(InterfaceVersionRootData.UsedParts, copyRoot);
                    }
                    else
                    {
                        // Sub parts go into the same container as the root, not below it, and are
                        // tied only through the UsedParts link.
                        ICoreObject subPart = CopySubParts(part, container, forceTransient);
                        copyRoot.AddLink(InterfaceVersionRootData.UsedParts, subPart);
                    }
                }
            }
            return copyRoot;
        }

        /// <summary>
        /// Get the type which should be used, when an copy of an object is to be created.
        /// </summary>
        /// <param name="sourceObject">The core object whioch should be copyed.</param>
        /// <returns>The object type for the creation process.</returns>
        private static IObjectTypeInfo GetCreationType(ICoreObject sourceObject)
        {
            // Code blocks and user types are created as their online variants, so the copy can
            // hold an online part as well as the offline one.
            IObjectTypeInfo type = sourceObject.GetObjectType();
            // special handling for ProgramCode: modify source type filter
            // program code contains only offline parts, in the copy we need
            // an online part, too
            if (type.IsTypeOf(CodeBlockData.FullName))
            {
                return sourceObject.Context.Meta.GetObjectType(OnlineCodeBlockData.FullName);
            }

            if (type.IsTypeOf(UserTypeData.FullName))
            {
                return sourceObject.Context.Meta.GetObjectType(OnlineUserTypeData.FullName);
            }

            return type;
        }

        /// <summary>
        /// Generates an initializer for the attributes of an object.
        /// </summary>
        private static System.Collections.IDictionary GenerateInitializer(ICoreObject sourceObject)
        {
            // The outer key is the attribute set's full name and the inner key the attribute name.
            // Sets with no values that can be copied are left out altogether.
            var initializer = new Automation.Basics.Collections.Generic.PEDictionary<string, Automation.Basics.Collections.Generic.PEDictionary<string, object>>();

            // Attributes require an initializer to gather their current values and apply it on the copy

            foreach (IAttributeSetInfo attrSet in sourceObject.GetObjectType().AttributeSets)
            {
                IGenericAttributeSet attribSet = (sourceObject.GetAttributeSet(attrSet) 
                    as IGenericAttributeSet);

                if (attribSet == null || attribSet.Names.Count == 0)
                {
                    // Nothing to do with this attribute set
                    continue;
                }

                // Add an entry for the attribute set + data
                var attrSetInitializer = new Automation.Basics.Collections.Generic.PEDictionary<string, object>(attribSet.Names.Count);

                IGenericAttributeSetEnumerator attribSetEnum = attribSet.GetEnumerator();

                attribSetEnum.Reset();

                while (attribSetEnum.MoveNext())
                {
                    // Ask attribute set info for each attribute
                    IAttributeInfo attrInfo = attrSet.Attributes[attribSetEnum.Name];

                    // Unknown attributes (attrInfo null) are copied. Constants and attributes
                    // backed by relations are not, because relations are rebuilt by the child copy
                    // instead.
                    if (attrInfo == null || !attrInfo.IsConstant && (attrInfo.Relations == null || attrInfo.Relations.Count <= 0))
                    {
                        // Add plain attributes; constants and attributes with relations are skipped
                        attrSetInitializer.Add(attribSetEnum.Name, attribSetEnum.Value);
                    }
                }
                // If there are copyable objects for this attribute set, add it
                if (attrSetInitializer.Count > 0)
                {
                    initializer.Add(attrSet.FullName, attrSetInitializer);
                }
            }

            return initializer;
        }
    }
}
