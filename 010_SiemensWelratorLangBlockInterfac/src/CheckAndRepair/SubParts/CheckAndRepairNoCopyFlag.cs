/*
 * Decides whether a non-virtual structure part should carry the NoCopy flag, then logs a flag that
 * is missing or redundant and optionally corrects it. Section parts need the flag when their kind
 * is one of the two variant kinds. Nested parts need it when their parent line lies in one of the
 * two VN sections.
 */
using System;
using Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.SubParts
{
	internal class CheckAndRepairNoCopyFlag : ICheckAndRepairNoCopyFlag
	{
	    private ICoreObjectExtensionWrapper CoreObjectExtensionWrapper { get; }

	    internal CheckAndRepairNoCopyFlag(ICoreObjectExtensionWrapper coreObjectExtensionWrapper)
	    {
	        CoreObjectExtensionWrapper = coreObjectExtensionWrapper ?? throw new ArgumentNullException("coreObjectExtensionWrapper");
        }

        public void CheckAndRepair(IDeclaration declaration, IConsistencyLogger logger, bool repair, IXmlStructurePart part)
		{
			// OBJECT-family declarations and virtual parts are left as they are and produce no log
			// entry.
			if (declaration.BlockTypeFamily == BlockTypeFamily.OBJECT)
			{
				return;
			}

			if (part.IsVirtual)
			{
				return;
			}

			bool shouldBeNoCopy;
			if (part is IXmlSectionPart)
			{
				shouldBeNoCopy = part.Kind == InterfacePartKind.PublicVariants || part.Kind == InterfacePartKind.Variants;
			}
			else
			{
				var parentLine = part.ParentLine;
				shouldBeNoCopy = parentLine.Section == Section.PublicVN || parentLine.Section == Section.Vn;
			}

			bool hasNoCopyFlag = part.Has(InterfacePartFlag.NoCopy);
			if (hasNoCopyFlag == shouldBeNoCopy)
			{
				return;
			}

			if (hasNoCopyFlag)
			{
				logger.LogRedundantNoCopyFlag(part, part.Kind);
			}
			else
			{
				logger.LogMissingNoCopyFlag(part, part.Kind);
			}

			if (repair)
			{
				// Passing the negated current state sets the flag when it was missing and clears
				// it when it was redundant. Nothing is returned, so callers see the outcome only
				// in the log.
				CoreObjectExtensionWrapper.SetPartFlags(part.PartCoreObject, InterfacePartFlag.NoCopy, !hasNoCopyFlag);
			}
		}
	}
}
