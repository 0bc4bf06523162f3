/*
 * Re-exposes the parts, wires and references of a wrapped FLD parts vector as their classic V12_0
 * types, taking every item from the base class's lists and selectors. Parts, wires and the two
 * selectors convert with "as", so an item of another type becomes null. References use a direct
 * cast and are copied into a new list.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.NetWrapper;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.TreeWrapper;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0;
using FLDPRIF = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.TreeWrapperV12_0
{
    internal class DebugInformationFldPartsVectorClassicV12_0 : DebugInformationFldPartsVectorBase
    {
        public DebugInformationFldPartsVectorClassicV12_0(FLDPRIF.IFldPartsVector fldPartsVector,
            DebugInformationNodeBase dINode) : base(fldPartsVector, dINode)
        {
        }

        public IEnumerable<DebugInformationPartClassicV12_0> PartList
        {
            get
            {
                // Enumeration is deferred, so base.PartList is read only when the caller iterates,
                // and an element that is not a classic V12_0 part is yielded as null rather than
                // skipped.
                foreach (DebugInformationPartBase part in base.PartList)
                {
                    yield return part as DebugInformationPartClassicV12_0;
                }
            }
        }

        public IEnumerable<DebugInformationWireClassicV12_0> WireList
        {
            get
            {
                // Same deferred pattern as PartList, with a non-matching wire yielded as null.
                foreach (DebugInformationWireBase wire in base.WireList)
                {
                    yield return wire as DebugInformationWireClassicV12_0;
                }
            }
        }

        public IList<DebugInformationReferenceClassicV12_0> ReferenceList
        {
            get
            {
                // A new list is built on every access, so adding to it leaves the base collection
                // unchanged, and it stays empty when base.ReferenceList is null.
                List<DebugInformationReferenceClassicV12_0> referenceList = new List<DebugInformationReferenceClassicV12_0>();

                if (base.ReferenceList != null)
                {
                    foreach (DebugInformationReferenceBase item in base.ReferenceList)
                    {
                        // A direct cast, so an element of another reference type throws
                        // InvalidCastException instead of becoming null.
                        referenceList.Add((DebugInformationReferenceClassicV12_0)item);
                    }
                }

                return referenceList;
            }
        }

        public DebugInformationPartClassicV12_0 PartSelector(FLDPRIF.FldPartsVectorType type)
        {
            // Null when the base selector returns null or a part that is not the classic V12_0
            // type.
            return base.PartSelector(type) as DebugInformationPartClassicV12_0;
        }

        public DebugInformationWireClassicV12_0 WireSelector(FLDPRIF.FldPartsVectorType type)
        {
            return base.WireSelector(type) as DebugInformationWireClassicV12_0;
        }
    }
}
