/*
 * Builds the cross-reference locations of one variable table core object, grouped by the ident id
 * each location points at. The constructor accepts only objects of the VarTableData type and keeps
 * them; every call to GetXRefLocations wraps that object in a new VarTableStorage and walks all of
 * its var lines. Each line can add up to two locations: one for its own ident and one for its user
 * value, which counts as a modify or a force reference. NetId returns VatIdManager.OutOfRangeVal,
 * the same key under which CmdAdaptIdents looks up update infos for VAT ids.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.VatService.Businesslogic.IdentAccess;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.Consistency.XRef;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;

namespace Siemens.Welrator.PlcLanguages.VatService.Consistency.XRef
{
    /// <summary>
    /// XRefOwner implementation for VatService(class is private, factory is public)
    /// </summary>
    internal class VatServiceXRefOwner : IXRefOwner
    {
        /// <summary>
        /// Read again on every GetXRefLocations call; the constructor guarantees it is non-null and
        /// of the var table type.
        /// </summary>
        private readonly ICoreObject m_CoreObject;
        private const string m_XRefOwnerId = "VAT";
        public VatServiceXRefOwner(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            // The factory runs the same check first, but constructing the owner directly is still
            // guarded here.
            if (!coreObject.IsTypeOf(VarTableData.FullName))
            {
                throw new ArgumentException("Invalid object used for initialization. Type '" + coreObject.GetType() + "' cannot be handled by VatServiceXRefOwner.", "coreObject");
            }
            m_CoreObject = coreObject;
        }

        string IXRefOwner.XRefOwnerId
        {
            get
            {
                return m_XRefOwnerId;
            }
        }

        int IXRefOwner.NetId
        {
            get
            {
                return VatIdManager.OutOfRangeVal;
            }
        }

        IDictionary<int, IList<CrossRefLocation>> IXRefOwner.GetXRefLocations()
        {
            // A new storage wrapper is built on each call; nothing is cached between calls.
            IVarTableStorage varTableStorage = new VarTableStorage(m_CoreObject, null);
            IVarLineCollectionStorage allVarLines = varTableStorage.GetVarLineCollectionStorage();

            // Key:Ident ID, Value:XRef locations
            IDictionary<int, IList<CrossRefLocation>> dicIdForXRef = new Dictionary<int, IList<CrossRefLocation>>();

            IXRefFactory xRefFactory = new XRefFactory();
            for (int i = 0; i < allVarLines.Count; i++)
            {
                IVarLineStorage oneVarLineStorage = allVarLines[i];
                // Only positive ids are recorded for the line's own ident; zero and negative ids
                // are skipped.
                if (oneVarLineStorage.RefId > 0)
                {
                    // The list is created on first use, so lines sharing an ident share one key:
                    // two lines with RefId 7 give one entry holding two locations.
                    if (!dicIdForXRef.ContainsKey(oneVarLineStorage.RefId))
                    {
                        dicIdForXRef.Add(oneVarLineStorage.RefId, new List<CrossRefLocation>());
                    }
                    // The line's UId is passed as both UId arguments; if no location comes back,
                    // the key stays in the dictionary with its list unchanged.
                    CrossRefLocation? addr = xRefFactory.CreateIdentXRefLocation(oneVarLineStorage.IsPersistent, oneVarLineStorage.UId, oneVarLineStorage.UId, CrossRefAccessKind.IdentReference);
                    if (addr.HasValue)
                    {
                        dicIdForXRef[oneVarLineStorage.RefId].Add(addr.Value);
                    }
                }
                // For the user value any nonzero id counts, so negative ids are recorded here,
                // unlike the line's own ident.
                if (oneVarLineStorage.UserValueStorage != null && oneVarLineStorage.UserValueStorage.RefId != 0)
                {
                    if (!dicIdForXRef.ContainsKey(oneVarLineStorage.UserValueStorage.RefId))
                    {
                        dicIdForXRef.Add(oneVarLineStorage.UserValueStorage.RefId, new List<CrossRefLocation>());
                    }
                    // A Modify job gives a modify reference; every other job value gives a force
                    // reference.
                    CrossRefAccessKind refKind = ((oneVarLineStorage.UserValueStorage.Job == VatJob.Modify) ? CrossRefAccessKind.ModifyOperandReference : CrossRefAccessKind.ForceOperandReference);
                    // The user value's UId comes first and the owning line's UId second.
                    CrossRefLocation? addr2 = xRefFactory.CreateIdentXRefLocation(oneVarLineStorage.IsPersistent, oneVarLineStorage.UserValueStorage.UId, oneVarLineStorage.UId, refKind);
                    if (addr2.HasValue)
                    {
                        dicIdForXRef[oneVarLineStorage.UserValueStorage.RefId].Add(addr2.Value);
                    }
                }
            }
            // Keys can map to empty lists when the factory returned no location for any of their
            // lines.
            return dicIdForXRef;
        }
    }
}
