/*
 * Read side of the data shared by call and instruction parts: gate, ENO disabling and comment id,
 * plus the lists filled by the part converter's template cardinality, operation, type, equation
 * and negation Add methods.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface
{
    internal interface IPartUserBlockCallData : IPartUserBlockCallBaseData, IPurgeDataTextLad
    {
        string Gate { get; }

        bool DisableEno { get; }

        int CommentId { get; }

        IList<ITemplateCardinalityData> TemplateCardinalities { get; }

        IList<ITemplateOperationData> TemplateOperations { get; }

        IList<ITemplateTypeData> TemplateTypes { get; }

        IList<IEquationData> Equations { get; }

        IList<INegationData> Negations { get; }
    }
}
