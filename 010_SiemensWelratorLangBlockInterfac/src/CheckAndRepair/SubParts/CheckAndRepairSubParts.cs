/*
 * Runs the sub-part consistency checks for one declaration in a fixed order: collect the
 * structural parts, check the part hierarchy, check for redundant XML parts, then check section
 * IDs and internal IDs. The collected list is handed to each later step that takes parts, so
 * collection must come first. Each sub-check is obtained from the service provider. The
 * declaration, logger and repair flag are fixed at construction.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Common;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.SubParts
{
	internal class CheckAndRepairSubParts : ICheckAndRepair
	{
	    private IDeclaration Declaration { get; }
	    private IConsistencyLogger Logger { get; }
	    private bool Repair { get; }
	    private ICheckAndRepairSubPartsServiceProvider CheckAndRepairSubPartsServiceProvider { get; }

	    private ICheckAndRepairXmlParts m_CheckAndRepairXmlParts;
	    /// <summary>
	    /// Fetched from the provider on first use and cached in the backing field.
	    /// </summary>
	    private ICheckAndRepairXmlParts CheckAndRepairXmlParts => m_CheckAndRepairXmlParts ??
	                                                              (m_CheckAndRepairXmlParts = CheckAndRepairSubPartsServiceProvider.CheckAndRepairXmlParts);

        private ICheckAndRepairPartHierarchy m_CheckAndRepairPartHierarchy;
	    private ICheckAndRepairPartHierarchy CheckAndRepairPartHierarchy => m_CheckAndRepairPartHierarchy ??
	                                                                        (m_CheckAndRepairPartHierarchy = CheckAndRepairSubPartsServiceProvider.CheckAndRepairPartHierarchy);

	    private ICheckAndRepairForRedundantXmlParts m_CheckAndRepairForRedundantXmlParts;
	    private ICheckAndRepairForRedundantXmlParts CheckAndRepairForRedundantXmlParts => m_CheckAndRepairForRedundantXmlParts ??
	                                                                                      (m_CheckAndRepairForRedundantXmlParts = CheckAndRepairSubPartsServiceProvider.CheckAndRepairForRedundantXmlParts);

	    private ICheckAndRepairSectionIDs m_CheckAndRepairSectionIDs;
	    private ICheckAndRepairSectionIDs CheckAndRepairSectionIDs => m_CheckAndRepairSectionIDs ??
	                                                                  (m_CheckAndRepairSectionIDs = CheckAndRepairSubPartsServiceProvider.CheckAndRepairSectionIDs);

        /// <summary>
        /// Unlike the other sub-checks, this one is not cached here and is read from the provider
        /// on each access.
        /// </summary>
        private ICheckAndRepairInternalIDs CheckAndRepairInternalIDs => CheckAndRepairSubPartsServiceProvider.CheckAndRepairInternalIDs;

        internal CheckAndRepairSubParts(IDeclaration declaration, bool repair, IConsistencyLogger logger,
			ICheckAndRepairSubPartsServiceProvider checkAndRepairSubPartsServiceProvider)
		{
		    Declaration = declaration ?? throw new ArgumentNullException("declaration");
            Logger = logger ?? throw new ArgumentNullException("logger");
		    CheckAndRepairSubPartsServiceProvider = checkAndRepairSubPartsServiceProvider ?? throw new ArgumentNullException("checkAndRepairSubPartsServiceProvider");

            Repair = repair;
		}

		public bool CheckAndRepair()
		{
			// Item1 is the part list and Item2 says whether collection succeeded; an instance DB
			// yields an empty list.
			Tuple<IList<IXmlStructuralPartBase>, bool> xmlPartCollectionResult = CheckAndRepairXmlParts.CollectParts(Declaration, Repair, Logger);

			var parts = xmlPartCollectionResult.Item1;
			var result = xmlPartCollectionResult.Item2;

			result &= CheckAndRepairPartHierarchy.CheckAndRepair(Declaration, parts, Repair, Logger);
			// The &= keeps any earlier failure while still running every check.
			result &= CheckAndRepairForRedundantXmlParts.CheckAndRepair(Declaration, parts, Repair, Logger);

			// The section ID and internal ID checks run only for their logging and repairs; their
			// outcomes do not change the returned value.
			CheckAndRepairSectionIDs.CheckAndRepair(Declaration, Repair, Logger);

		    CheckAndRepairInternalIDs.CheckAndRepair(Declaration, parts, Repair, Logger);

			return result;
		}
    }
}
