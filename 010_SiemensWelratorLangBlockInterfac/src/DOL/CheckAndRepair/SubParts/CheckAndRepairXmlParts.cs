/*
 * Gathers the structural XML parts of a declaration's interface by recursing from the storage root
 * part through each line's children part. Nested parts are listed before the parts that contain
 * them, and the root comes last. While walking, it checks every line whose type is not elementary,
 * not external and valid. A missing children part is logged and clears the overall result. A
 * virtual children part of a UDT line is logged as missing and, when repair is set, replaced by a
 * newly created UDT declaration part linked into the root, after which timestamps, the member's
 * type and the offsets are refreshed. The Result property is shared by the whole recursion.
 */
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.SubParts
{
    /// <summary>
    /// Collect all subparts of declaration.
    /// </summary>
    internal class CheckAndRepairXmlParts : ICheckAndRepairXmlParts
    {
        /// <summary>
        /// Gets the CheckAndRepairSubPartsServiceProvider.
        /// </summary>
        private ICheckAndRepairSubPartsServiceProvider CheckAndRepairSubPartsServiceProvider { get; }

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        private bool Result { get; set; }

        /// <summary>
        /// Gets the MemberExtensionWrapper.
        /// </summary>
        private IMemberExtensionWrapper MemberExtensionWrapper
        {
            // Read through the provider on each access; the provider itself caches the instance.
            get { return this.CheckAndRepairSubPartsServiceProvider.MemberExtensionWrapperInstance; }
        }

        /// <summary>
        /// Gets the CoreObjectExtensionWrapper.
        /// </summary>
        private ICoreObjectExtensionWrapper CoreObjectExtensionWrapper
        {
            get { return this.CheckAndRepairSubPartsServiceProvider.CoreObjectExtensionWrapper; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckAndRepairXmlParts"/> class.
        /// </summary>
        internal CheckAndRepairXmlParts(ICheckAndRepairSubPartsServiceProvider checkAndRepairSubPartsServiceProvider)
        {
            this.CheckAndRepairSubPartsServiceProvider = checkAndRepairSubPartsServiceProvider ?? throw new ArgumentNullException(nameof(checkAndRepairSubPartsServiceProvider));
        }

        /// <inheritdoc />
        public Tuple<IList<IXmlStructuralPartBase>, bool> CollectParts(IDeclaration declaration, bool repair, IConsistencyLogger logger)
        {
            var parts = new List<IXmlStructuralPartBase>();
            // Result is only ever set to false by the recursive helpers, so it must be reset here
            // before each collection.
            this.Result = true;
            if (declaration.IsInstanceDB)
            {
                // Instance DBs yield an empty list with true, so the later checks see no parts at
                // all.
                return new Tuple<IList<IXmlStructuralPartBase>, bool>(parts, this.Result);
            }

            var partRoot = declaration.StorageManager.Root.StorageRootPart;
            parts.AddRange(this.CollectParts(declaration, partRoot, repair, logger));
            return new Tuple<IList<IXmlStructuralPartBase>, bool>(parts, this.Result);
        }

        /// <summary>
        /// Collect all structural parts.
        /// </summary>
        private IList<IXmlStructuralPartBase> CollectParts(IDeclaration declaration, IXmlStructuralPartBase part, bool repair, IConsistencyLogger logger)
        {
            var parts = new List<IXmlStructuralPartBase>();
            foreach (ILine line in part.LineCollection)
            {
                // Contains is evaluated first and skips a children part already in this level's
                // list, for example one reached through an earlier sibling's subtree, so that part
                // is not walked twice.
                if (!parts.Contains(line.ChildrenPart) && this.LineHasChildrenPartToCheck(declaration, line, repair, logger))
                {
                    parts.AddRange(this.CollectParts(declaration, line.ChildrenPart, repair, logger));
                }
            }

            // Adding the part after its children gives a post-order list. For a root with one
            // struct line holding a nested struct, the result is nested, struct, root.
            parts.Add(part);
            return parts;
        }

        /// <summary>
        /// Checks if given line has <see cref="IXmlStructuralPartBase"/> to check
        /// </summary>
        private bool LineHasChildrenPartToCheck(IDeclaration declaration, ILine line, bool repair, IConsistencyLogger logger)
        {
            var typeData = line.TypeData;

            // Elementary, external or invalid types have no children part to inspect, so they are
            // neither collected nor treated as errors.
            if (this.MemberExtensionWrapper.IsElementary(typeData) || typeData.IsExternalType || !typeData.IsValid)
            {
                return false;
            }

            var childPart = line.ChildrenPart;

            if (childPart == null)
            {
                logger.LogMissingXmlPart(line.Name, typeData.DisplayName, false);
                // Sets the overall Result to false and returns false in one step, so the line is
                // not recursed into.
                return this.Result = false;
            }

            IDeclaration containingDeclaration = declaration;
            var storageManager = declaration.StorageManager;
            var partRoot = storageManager.Root.StorageRootPart;

            // Only a virtual children part of a UDT-typed line, in a block whose root is not from
            // a library, is treated as a missing, repairable part.
            if (childPart.IsVirtual && typeData.OperandType == TypeClass.Udt && !partRoot.IsFromLib && !containingDeclaration.IsInstanceDB)
            {
                logger.LogMissingXmlPart(line.Name, typeData.DisplayName, true);
                if (!repair)
                {
                    // Without repair the line is simply not recursed into. Result stays unchanged,
                    // so this finding alone does not make CollectParts report false.
                    return false;
                }

                // The new part becomes the children part's core object and is then registered at
                // the root part under the line's RefId.
                childPart.PartCoreObject = this.CheckAndRepairSubPartsServiceProvider.XmlPartFactoryInstance
                    .CreatePart(storageManager, InterfacePartKind.UdtDeclarationPart, false, null);

                this.CoreObjectExtensionWrapper.SetPartAt(
                    partRoot.PartCoreObject,
                    ((IXmlPartLine)line).RefId,
                    childPart.PartCoreObject,
                    false);

                // Timestamps are updated here only when the containing declaration is itself a
                // UDT.
                if (containingDeclaration.BlockTypeFamily == BlockTypeFamily.UDT)
                {
                    ((IDeclarationBuilder)containingDeclaration).UpdateTimeStamps(DeclarationChanges.UpdateExternalType, Section.Input, null, true);
                }

                ((IMemberPrivate)(containingDeclaration.GetService(typeof(IMemberStructuralView)) as IMemberStructuralView)?.Find(line.MemberID))?.CheckType(false);
                ((IBLBlockInterfaceInternal)containingDeclaration).ResetOffsets();
                // Returning true lets the caller recurse into the newly created part.
                return true;
            }

            // A non-virtual part is always walked. A virtual part is walked only when it has
            // members, so a virtual part with zero members is skipped without any log entry.
            return !childPart.IsVirtual || childPart.TotalMemberCount != 0;
        }
    }
}
