/*
 * Verifies that each line of the root part carries the internal ID that matches its section,
 * derived from the line's name, and rewrites wrong IDs when repair is on. Only a root part of kind
 * Root is checked. Declarations flagged IsLibraryBlockOrIDB or IsInstanceDB are skipped.
 */
using System;
using Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.SubParts
{
	/// <summary>
	/// Checks internal ID of Lines in the Root part
	/// </summary>
	internal class CheckAndRepairSectionIDs : ICheckAndRepairSectionIDs
	{
	    private IMemberExtensionWrapper MemberExtensionWrapper { get; }

	    internal CheckAndRepairSectionIDs(IMemberExtensionWrapper memberExtensionWrapper)
	    {
	        MemberExtensionWrapper = memberExtensionWrapper ?? throw new ArgumentNullException("memberExtensionWrapper");
        }

        public void CheckAndRepair(IDeclaration declaration, bool repair, IConsistencyLogger logger)
		{
			IXmlPartRoot rootPart = declaration.StorageManager.Root.StorageRootPart;
			if (rootPart.Kind != InterfacePartKind.Root || declaration.IsLibraryBlockOrIDB || declaration.IsInstanceDB)
			{
				return;
			}

			foreach (var line in rootPart.LineCollection)
			{
				var xmlLine = (IXmlPartLine)line;
				// A line named Base keeps the fixed ID 49, and any other name is parsed as a
				// section and mapped to its ID.
				uint internalID = 49u;
				if (xmlLine.Name != "Base")
				{
					var section = MemberExtensionWrapper.TryParseSection(xmlLine.Name);
					internalID = MemberExtensionWrapper.MapSectionID(section);
				}

				if (internalID != xmlLine.Id)
				{
					logger.LogInvalidSectionID(xmlLine);
					if (repair)
					{
						// Each corrected line marks its own containing part dirty, so a part is
						// flagged once for every wrong line it holds.
						xmlLine.SetInternalID(internalID);
						((IXmlPartBase)xmlLine.ContainingPart).SetDirty(true);
					}
				}
			}
		}
	}
}
