/*
 * Checks whether an interface part of a non-DB block carries the no-copy flag exactly when its
 * placement needs it, and can correct the flag. For a section part the expected state comes from
 * the part's own kind. For a nested structure part it comes from the section of the line that owns
 * the part. A mismatch in either direction is logged as redundant or missing, and with repair
 * enabled the flag is set to the expected state through the core-object wrapper.
 */
using Siemens.Automation.Opns.ObjectModel;
using Siemens.Welrator.Lang.Block.Compiler.Runtime.TIA.Environment;
using Siemens.Welrator.Lang.Block.Declaration;
using Siemens.Welrator.Lang.Block.Implementation;
using Siemens.Welrator.Lang.Block.Implementation.Impl;
using Siemens.Welrator.Lang.Block.ObjectFrame;
using Siemens.Welrator.Lang.Block.ObjectFrame.Impl;
using Siemens.Welrator.Lang.Block.Parameter;
using Siemens.Welrator.Lang.Block.Runtime.Parts;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Data;
using Siemens.Welrator.Lang.BlockInterface.General;
using Siemens.Welrator.Lang.BlockInterface.Internal;
using Siemens.Welrator.Lang.CrossReference.Internal;
using Siemens.Welrator.Lang.CrossReference.Internal.Diagnostics;
using Siemens.Welrator.Lang.CrossReference.SiemensBRIVOBEX;
using Siemens.Welrator.Lang.CrossReference.TIA;
using Siemens.Welrator.Lang.CrossReference.TIA.ObjectModel.DataProviders;
using Siemens.Welrator.Lang.CrossReference.TIA.ObjectModel.Locks;
using Siemens.Welrator.Lang.CrossReference.TIA.Serialization;
using Siemens.Welrator.Lang.CrossReference.TIA.Serialization.DataProviders;
using Siemens.Welrator.Lang.CrossReference.TIA.Serialization.DataTransfer;
using Siemens.Welrator.Lang.CrossReference.TIA.Serialization.Locks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.SubParts
{
    internal class CheckAndRepairNoCopyFlag : ICheckAndRepairNoCopyFlag
    {
        /// <summary>
        /// Writes part flags on the core object; it is required, so the constructor rejects null.
        /// </summary>
        private ICoreObjectExtensionWrapper CoreObjectExtensionWrapper { get; }

        internal CheckAndRepairNoCopyFlag(ICoreObjectExtensionWrapper coreObjectExtensionWrapper)
        {
            CoreObjectExtensionWrapper = coreObjectExtensionWrapper ?? throw new ArgumentNullException(nameof(coreObjectExtensionWrapper));
        }

        public void CheckAndRepair(IDeclaration declaration, IConsistencyLogger logger, bool repair, IXmlStructurePart part)
        {
            // Blocks of the DATABASE family are skipped entirely.
            if (declaration.BlockTypeFamily == Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block.BlockTypeFamily.DATABASE)
            {
                return;
            }

            // Virtual parts are neither checked nor changed.
            if (part.IsVirtual)
            {
                return;
            }

            bool shouldBeFlagSet;
            if (part is IXmlSectionPart)
            {
                // For a section part, the flag belongs only on the Static and VersionedPB
                // sections.
                shouldBeFlagSet = part.Kind == InterfacePartKind.Static || part.Kind == InterfacePartKind.VersionedPB;
            }
            else
            {
                // Any other part sits below a member line, and the flag is expected when that
                // member is in InOut or Returns, for example a structured parameter in InOut.
                IXmlPartLine parentLine = part.ParentLine;
                shouldBeFlagSet = parentLine.Section == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.InOut || parentLine.Section == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Returns;
            }

            bool flagIsSet = part.Has(InterfacePartFlag.FlagNoCopy);
            // When the states match, the check ends without logging.
            if (flagIsSet == shouldBeFlagSet)
            {
                return;
            }

            if (flagIsSet)
            {
                logger.LogRedundantNoCopyFlag(part, part.Kind);
            }
            else
            {
                logger.LogMissingNoCopyFlag(part, part.Kind);
            }

            if (!repair)
            {
                return;
            }

            // The states differ here, so writing !flagIsSet sets the flag to shouldBeFlagSet: a
            // redundant flag is cleared and a missing one is set.
            CoreObjectExtensionWrapper.SetPartFlags(part.PartCoreObject, InterfacePartFlag.FlagNoCopy, !flagIsSet);
        }
    }
}
