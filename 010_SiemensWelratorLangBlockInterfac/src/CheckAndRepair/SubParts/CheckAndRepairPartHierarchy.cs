/*
 * Walks the collected structural parts of a declaration and checks member counts on each one. For
 * declarations whose root part is not from a library, it also checks the NoCopy flag on structure
 * parts. Both sub-checks are fetched lazily from the service provider on first use. Only the
 * member-count results decide the returned value.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.SubParts
{
	internal class CheckAndRepairPartHierarchy : ICheckAndRepairPartHierarchy
	{
	    private ICheckAndRepairSubPartsServiceProvider CheckAndRepairSubPartsServiceProvider { get; }
	    private ICheckAndRepairMemberCounts m_CheckAndRepairMemberCounts;
	    /// <summary>
	    /// Read from the provider on first access and kept, so later calls reuse the same checker.
	    /// </summary>
	    private ICheckAndRepairMemberCounts CheckAndRepairMemberCounts => m_CheckAndRepairMemberCounts ??
	                                                                      (m_CheckAndRepairMemberCounts = CheckAndRepairSubPartsServiceProvider.CheckAndRepairMemberCounts);
	    private ICheckAndRepairNoCopyFlag m_CheckAndRepairNoCopyFlag;
	    private ICheckAndRepairNoCopyFlag CheckAndRepairNoCopyFlag => m_CheckAndRepairNoCopyFlag ??
	                                                                  (m_CheckAndRepairNoCopyFlag = CheckAndRepairSubPartsServiceProvider.CheckAndRepairNoCopyFlag);

        internal CheckAndRepairPartHierarchy(ICheckAndRepairSubPartsServiceProvider checkAndRepairSubPartsServiceProvider)
        {
            CheckAndRepairSubPartsServiceProvider = checkAndRepairSubPartsServiceProvider ?? throw new ArgumentNullException("checkAndRepairSubPartsServiceProvider");
        }

        public bool CheckAndRepair(IDeclaration declaration, IList<IXmlStructuralPartBase> parts, bool repair,IConsistencyLogger logger)
		{
			// Instance DBs are not checked and always report success.
			if (declaration.IsInstanceDB)
			{
				return true;
			}

			var rootPart = declaration.StorageManager.Root.StorageRootPart;
			bool isDBOrUDT = !rootPart.IsFromLib;
			bool result = true;

			foreach (var xmlStructurePartBase in parts)
			{
				// The non-short-circuit &= runs the count check on every part even after one
				// fails, so each mismatch is logged.
				result &= CheckAndRepairMemberCounts.CheckAndRepair(xmlStructurePartBase, logger, repair);
				if (isDBOrUDT)
				{
					var structurePart = xmlStructurePartBase as IXmlStructurePart;
					if (structurePart != null)
					{
						CheckAndRepairNoCopyFlag.CheckAndRepair(declaration, logger, repair, structurePart);
					}
				}
			}

			return result;
		}
	}
}
