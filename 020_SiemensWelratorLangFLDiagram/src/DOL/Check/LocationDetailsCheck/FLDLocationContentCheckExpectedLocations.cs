/*
 * Builds the expected side of a location comparison for one net. It walks parts, then references,
 * then labels, and finally the net itself. For each element that carries an ident, it adds one
 * LocationDetailsCompareUIdResult made from the element, the compile unit's ref id, the ident and
 * the location that FLDXRefLocationCreator produces for that element. One creator and one
 * access-kind delegate serve every entry.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Impl.CompareUId;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Impl.Tree;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefLocationExpected;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck
{
    internal partial class FLDLocationContentCheck
    {
        /// <summary>
        /// One result per element of the net that holds an ident (call parts, instruction parts,
        /// references, labels and the net itself, as the count check of the net collects them), each
        /// with the location the net expects for it.
        /// </summary>
        private IList<ILocationDetailsCompareUIdResult> GetAllExpectedLocationsUIdBased()
        {
            // The delegate is bound once to the block-logic extraction interface resolved from the
            // ident manager's working context, and every Create call below reuses it.
            GetBasicOrAndSymbolAccessKindType getBasicOrAndSymbolAccessKind = new GetBasicOrAndSymbolAccessKindType(m_IdentManager.WorkingContext.DlcResolver.Get<IBlockLogicExtractionInterface>().GetBasicOrAndSymbolAccessKind);
            FLDXRefLocationCreator locationCreator = new FLDXRefLocationCreator(m_CompileUnitRefId, m_Net, m_Net.Dependency.CompileUnit);
            IList<ILocationDetailsCompareUIdResult> result = new List<ILocationDetailsCompareUIdResult>();
            foreach (IFLDPart part in m_Net.Parts.Values)
            {
                // The call-part and instruction-part tests are independent, so a part that passes
                // both adds two results.
                if (part.AsCallPart != null && part.AsCallPart.BlockIF != null)
                {
                    result.Add(LocationDetailsCompareUIdResult.Create(part, m_CompileUnitRefId, part.AsCallPart.BlockIF, locationCreator.TryGetNewLocation(part.AsCallPart), getBasicOrAndSymbolAccessKind));
                }
                if (part.AsInstructionPart != null && part.AsInstructionPart.GenericInterface != null)
                {
                    result.Add(LocationDetailsCompareUIdResult.Create(part, m_CompileUnitRefId, part.AsInstructionPart.GenericInterface, locationCreator.TryGetNewLocation(part.AsInstructionPart), getBasicOrAndSymbolAccessKind));
                }
            }
            foreach (IFLDReference reference in m_Net.References.Values)
            {
                // References without an ident are left out of the expected list.
                if (reference.Ident != null)
                {
                    result.Add(LocationDetailsCompareUIdResult.Create(reference, m_CompileUnitRefId, reference.Ident, locationCreator.TryGetNewLocation(reference), getBasicOrAndSymbolAccessKind));
                }
            }
            foreach (IFLDLabel label in m_Net.Labels.Values)
            {
                if (label.Ident != null)
                {
                    result.Add(LocationDetailsCompareUIdResult.Create(label, m_CompileUnitRefId, label.Ident, locationCreator.TryGetNewLocation(label), getBasicOrAndSymbolAccessKind));
                }
            }
            // The net is added only when both its RefId and its UId are nonzero. Its ident is
            // fetched from the ident manager by RefId, because the net does not hold one directly.
            if (m_Net.RefId != 0 && m_Net.UId != 0)
            {
                result.Add(LocationDetailsCompareUIdResult.Create(m_Net, m_CompileUnitRefId, m_IdentManager.Get(m_Net.RefId), locationCreator.TryGetNewLocation(m_Net), getBasicOrAndSymbolAccessKind));
            }
            return result;
        }
    }
}
