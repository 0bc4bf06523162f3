/*
 * Captures what a compiled block interface knows about one block it references, so later checks
 * can compare it with that block's current state. One constructor starts from a stored interface
 * root part and reads the block name, namespace flag, modification time and offset validity
 * recorded there. The other starts from the referenced block itself and takes the name and
 * namespace from an external type description or from the block. Both run a version check against
 * the context block's target for system-library blocks, and the root-based constructor may swap
 * the block for a type-library element named by a known external type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using ValidationResult = Siemens.Welrator.Lang.PlcLibrary.DOLExternal.ValidationResult;

namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
    /// <summary>
    /// Helper class that holds referenced block infos and offers services to inspect the referenced blocks.
    /// </summary>
    internal sealed class RefBlockInfo
    {
        /// <summary>
        /// Block is resolved from the root first, and in a type-library context it is then replaced
        /// by CheckForTypeLibElementWithSameRoot, which relies on Block and Root already being set.
        /// </summary>
        public RefBlockInfo(ICoreObject root, ICoreObject contextBlock, int subPartIndex, IExternalTypeInstanceManager epm)
        {
            Root = root;
            SubPartIndex = subPartIndex;
            Block = InterfaceModelHelper.GetDependentBlockFromRoot(root, contextBlock);

            var rootAttrs = InterfaceModelHelper.GetRootData(root);
            OffsetValid = ModelHelper.AreOffsetsValid(root);
            InterfaceModified = rootAttrs.InterfaceModified;
            PrevBlockName = rootAttrs.BlockName;
            PrevHasNamespace = rootAttrs.HasNamespace;

            var context = rootAttrs.Context;
            // The two branches are exclusive, so a context flagged both as system library and as
            // type library only gets the version check.
            FromSystemLibrary = InterfaceModelHelper.Has(context, InterfaceContext.SystemLibrary);
            if (FromSystemLibrary)
            {
                LibraryVersionInvalid = IsLibraryVersionInvalid(contextBlock, root);
            }
            else if (InterfaceModelHelper.Has(context, InterfaceContext.TypeLib))
            {
                Block = CheckForTypeLibElementWithSameRoot(contextBlock, epm);
            }
        }

        /// <summary>
        /// Root is the block itself here, and InterfaceModified and OffsetValid are never assigned,
        /// so they keep their defaults, DateTime.MinValue and false.
        /// </summary>
        public RefBlockInfo(ICoreObject referencedBlock, ICoreObject contextBlock,
            int subPartIndex, IExternalType rtr)
        {
            Block = referencedBlock;
            Root = referencedBlock;
            SubPartIndex = subPartIndex;

            // for global types from global database world there is an INamespaceInfo in the BlockInterfaceInformation
            // when using the managed type selection dialog, this is filled -> use this
            // when typing the name into the interface at compile time we need to find the global data block by its name ->  use the block from the compile time resolving
            if (rtr != null)
            {
                // The cast requires every external type passed here to also implement
                // INamespaceInfo; otherwise it throws InvalidCastException.
                var extType = (INamespaceInfo)rtr;
                PrevBlockName = extType.FullyQualifiedName;
                PrevHasNamespace = extType.HasNamespace;
                FromSystemLibrary = rtr.LibRef != null;
            }
            else
            {
                var iecplData = referencedBlock.GetIECPLObject();
                PrevBlockName = CoreObjectExtensions.GetName(referencedBlock);
                var ns = iecplData.GetLanguageService<INamespaceEntity>();
                PrevHasNamespace = !string.IsNullOrEmpty(ns?.Namespace);
                FromSystemLibrary = iecplData.PlcLibraryInfo != null;
            }
            if (!FromSystemLibrary)
            {
                // Non-library blocks skip the version check, so LibraryVersionInvalid stays false.
                return;
            }
            var localRoot = InterfaceModelHelper.GetRootPart(referencedBlock);
            if (localRoot == null)
            {
                // A library block without a root part cannot be version-checked and is treated as
                // invalid.
                LibraryVersionInvalid = true;
                return;
            }
            LibraryVersionInvalid = IsLibraryVersionInvalid(contextBlock, localRoot);
        }

        /// <summary>
        /// May differ from the block the root points to when a type-library alternative was chosen.
        /// </summary>
        public ICoreObject Block { get; }
        public ICoreObject Root { get; }
        public int SubPartIndex { get; }
        public DateTime InterfaceModified { get; }
        public string PrevBlockName { get; }
        public bool PrevHasNamespace { get; }
        public bool OffsetValid { get; }

        public bool FromSystemLibrary { get; }
        public bool LibraryVersionInvalid { get; }

        public override string ToString()
        {
            return CoreObjectExtensions.GetName(Block);
        }

        /// <summary>
        /// Keeps Block when any external type has its name, compared case-insensitively under the
        /// current culture. Otherwise it searches only when more than one element sharing Root is
        /// on the context block's target, and returns the first of those whose name matches. With
        /// zero or one such element, or no match, Block is returned unchanged.
        /// </summary>
        private ICoreObject CheckForTypeLibElementWithSameRoot(ICoreObject contextBlock, IExternalTypeManager epm)
        {
            if (Block == null)
            {
                return null;
            }
            var name = CoreObjectExtensions.GetName(Block);
            if (epm.ExternalTypes.Any(et => name.Equals(et.Name, StringComparison.CurrentCultureIgnoreCase)))
            {
                return Block;
            }
            var alternatives = GetTypeLibElementWithSameRoot(contextBlock.GetTarget());
            if (alternatives.Count > 1)
            {
                foreach (var alternative in alternatives)
                {
                    name = CoreObjectExtensions.GetName(alternative);
                    if (epm.ExternalTypes.Any(et => name.Equals(et.Name, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        return alternative;
                    }
                }
            }
            return Block;
        }

        /// <summary>
        /// Returns the library blocks linked to Root through UsedByLibraryBlocks that belong to the
        /// given target, or an empty list when two or fewer are linked. ToList materializes the
        /// result before the link collection is disposed.
        /// </summary>
        private List<ICoreObject> GetTypeLibElementWithSameRoot(ICoreObject target)
        {
            using (var referencingBlocks = Root.GetLinkedObjects(InterfaceVersionRootData.UsedByLibraryBlocks, GetLinkedObjectsFlags.InRead))
            {
                if (referencingBlocks.Count <= 2)
                {
                    return new List<ICoreObject>(); // could not be on typelib
                }

                return referencingBlocks.Cast<ICoreObject>().Where(le => le.GetTarget() == target).ToList();
            }
        }

        /// <summary>
        /// Returns invalid as soon as the stored element version fails against the context block's
        /// target info. Only a valid version goes on to the library type resolver of the context
        /// block's declaration, which must also accept the version id on the current target.
        /// </summary>
        private static bool IsLibraryVersionInvalid(ICoreObject contextBlock, ICoreObject root)
        {
            var libData = root.GetAttributeSet<IInterfaceLibraryData>();
            var libInfo = ModelHelper.CheckElementVersion(libData, contextBlock.GetTargetInfo());
            if (libInfo != ValidationResult.Valid)
            {
                return true;
            }
            var resolver = Utilities.GetDeclaration(contextBlock).StorageManager.GetLibraryTypeResolver();
            return !resolver.IsLibraryVersionValidOnCurrentTarget(new PlcLibElementVersionId(libData.VersionId));
        }
    }
}
