using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Impl.CompareUId;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Impl.Tree;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.GraphActionList
{
    internal partial class GraphActionListLocationContentCheck
    {
        /// <summary>
        /// One result per location the owner of the action list expects, for the ident it is keyed by
        /// and with the location's own UId; an action list has no statements or net elements, so the
        /// results have no source.
        /// </summary>
        private IList<ILocationDetailsCompareUIdResult> InventAllExpectedLocationsUIdBased()
        {
            GetBasicOrAndSymbolAccessKindType getBasicOrAndSymbolAccessKind = new GetBasicOrAndSymbolAccessKindType(m_BlockLogicExtractionInterface.GetBasicOrAndSymbolAccessKind);
            IList<ILocationDetailsCompareUIdResult> result = new List<ILocationDetailsCompareUIdResult>();
            IDictionary<int, IList<CrossRefLocation>> expectedLocations = m_XRefOwner.GetXRefLocations();
            if (expectedLocations != null)
            {
                foreach (KeyValuePair<int, IList<CrossRefLocation>> identLocations in expectedLocations)
                {
                    var ident = m_IdentManager.Get(identLocations.Key);
                    foreach (CrossRefLocation location in identLocations.Value)
                    {
                        result.Add(LocationDetailsCompareUIdResult.Create((IAwlStatement)null, m_CompileUnitRefId, ident, location, location.UId, getBasicOrAndSymbolAccessKind));
                    }
                }
            }
            return result;
        }
    }
}
