/*
 * Checks and optionally repairs the stored next-internal-id counters of a block interface by
 * walking its part tree, starting from the storage root. Each part's line ids are scanned for the
 * highest value. Section children share the id range of the part that holds them, so their maximum
 * merges upward. UDT-typed lines own a separate range, which is checked against their own child
 * part. Validation compares the expected highest id with the part's look-ahead next id, logs a
 * mismatch and, when repairing, writes the expected value into the part counter. The single field
 * carries the running maximum through the recursion, so calls must not overlap on one instance.
 */
using Siemens.Automation.Opns.Data.ObjectModel;
using Siemens.Welrator.Lang.Block.Compiler.Internal.BlockControl;
using Siemens.Welrator.Lang.Block.Declaration;
using Siemens.Welrator.Lang.Block.Implementation;
using Siemens.Welrator.Lang.Block.Runtime.Parts;
using Siemens.Welrator.Lang.Block.Runtime.Regions;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.InvalidReferences;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.WorkArea;
using Siemens.Welrator.Lang.CrossReference.Interfaces.Data;
using Siemens.Welrator.Lang.CrossReference.Internal;
using Siemens.Welrator.Lang.CrossReference.TIA;
using Siemens.Welrator.Lang.CrossReference.TIA.ObjectModel.DataProviders;
using Siemens.Welrator.Lang.CrossReference.TIA.ObjectModel.Locks;
using Siemens.Welrator.Lang.IPI.AldeDorResult;
using Siemens.Welrator.Lang.PLInternal.OMSBased;
using Siemens.Welrator.Lang.SFCViewerLib.Framework;
using Siemens.Welrator.Lang.SFCViewerLib.MVC;
using Siemens.Welrator.Lang.Symbols.Interfaces.Data;
using Siemens.Welrator.Lang.Symbols.Internal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.SubParts
{
    internal class CheckAndRepairInternalIDs : ICheckAndRepairInternalIDs
    {
        /// <summary>
        /// Running maximum of line ids seen in the current id range. It is reset to 0 on entry and
        /// before each child part is scanned, and the parent's value is saved around each child.
        /// </summary>
        private uint m_HighestAssignedInternalId;

        public void CheckAndRepair(IDeclaration declaration, IList<IXmlStructuralPartBase> parts, bool repair, IConsistencyLogger logger)
        {
            // Instance DBs and library blocks or their IDBs are left unchecked, so nothing is
            // logged or changed for them.
            if (declaration.IsInstanceDB || declaration.IsLibraryBlockOrIDB)
            {
                return;
            }

            // The reset is needed because the field survives between calls; a value left from an
            // earlier declaration would raise the expected id.
            m_HighestAssignedInternalId = 0;
            IXmlStructuralPartBase part = declaration.StorageManager.Root.StorageRootPart;
            CheckAndRepair(declaration, part, parts, repair, logger);
        }

        private void CheckAndRepair(IDeclaration declaration, IXmlStructuralPartBase part, IList<IXmlStructuralPartBase> parts, bool repair, IConsistencyLogger logger)
        {
            // A part outside the given list is skipped together with its whole subtree, so its
            // line ids never count toward any maximum.
            if (!parts.Contains(part))
            {
                return;
            }

            foreach (ILine line in part.LineCollection)
            {
                if (line.Id > m_HighestAssignedInternalId)
                {
                    m_HighestAssignedInternalId = line.Id;
                }

                // Both sections and UDT-typed members open a child part, which is scanned with a
                // fresh maximum so that the child's own highest id is known separately.
                if (line.IsSection || line.TypeData.OperandType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.TYPE_UDT)
                {
                    uint saveHighestAssignedId = m_HighestAssignedInternalId;
                    m_HighestAssignedInternalId = 0;

                    CheckAndRepair(declaration, line.ChildrenPart, parts, repair, logger);

                    // A UDT child has its own id range: its maximum is checked against that child
                    // part and then dropped by restoring the parent's value. If the child part was
                    // skipped, the maximum is 0 and the check still runs with expected 0. A line
                    // that is both a section and UDT-typed takes this branch.
                    if (line.TypeData.OperandType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.TYPE_UDT)
                    {
                        ValidateHighestInternalId(declaration, logger, repair, line.ChildrenPart, m_HighestAssignedInternalId);
                        m_HighestAssignedInternalId = saveHighestAssignedId;
                    }
                    else
                    {
                        // A section child shares the parent's range, so the parent keeps the
                        // larger of the two maxima; for example, parent lines up to 5 and section
                        // lines up to 9 leave 9.
                        if (saveHighestAssignedId > m_HighestAssignedInternalId)
                        {
                            m_HighestAssignedInternalId = saveHighestAssignedId;
                        }
                    }
                }
            }

            // Only the root part is validated here; section parts pass their maximum upward and
            // are covered by the root's check.
            if (part.IsRootPart)
            {
                ValidateHighestInternalId(declaration, logger, repair, part, m_HighestAssignedInternalId);
            }
        }

        private void ValidateHighestInternalId(IDeclaration declaration, IConsistencyLogger logger, bool repair, IXmlStructuralPartBase part, uint expected)
        {
            // The check passes only when the look-ahead id is strictly greater than the highest id
            // in use; for example, expected 9 with actual 10 passes, while an actual of 9 or lower
            // is logged.
            uint actual = part.LookAheadNextInternalId();
            if (expected < actual)
            {
                return;
            }

            logger.LogHighestInternalId(part, actual, expected);
            if (!repair)
            {
                return;
            }

            // For a section part the repaired value is written to the root part's counter, which
            // matches how the scan merges section ids into the root's range.
            IXmlPartRoot rootPart = declaration.StorageManager.Root.StorageRootPart;
            if (part is IXmlSectionPart)
            {
                part = rootPart;
            }

            // The counter is read, changed and assigned back to PartData.Counter so that the
            // updated value is stored on the part.
            Siemens.Welrator.Lang.Model.Structures.InterfaceCounter counter = part.PartData.Counter;
            counter.HighestAssignedInternalId = expected;
            part.PartData.Counter = counter;
        }
    }
}
