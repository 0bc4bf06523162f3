/*
 * Looks up a gate's pin data from the gate name, its negated pins and its template cardinalities.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.Interface
{
    internal interface IPartLibAccess
    {
        IPartLibPinData GetPinData(string gateName, IEnumerable<IPartLibPin> negatedConnections, IEnumerable<ITemplateCardinality> templateCardinalities);
    }
}
