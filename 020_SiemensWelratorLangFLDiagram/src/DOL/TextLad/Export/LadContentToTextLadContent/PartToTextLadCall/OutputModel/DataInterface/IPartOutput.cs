/*
 * Common output data of a part that mirrors IExchangePartToTextLadCallPart: a nullable UId, gate,
 * ENO disabling and comment id, template types, cardinalities and operations, an equation, and
 * negated pins. CommentString and InvisibleConnections have no Add counterpart in that contract.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface
{
    internal interface IPartOutput : IOutputModelPart
    {
        /// <summary>
        /// Uid of the editor element
        /// </summary>
        int? UId { get;  }
        string Gate { get; }
        bool? DisableENO { get; }
        int? CommentId {get;}
        string CommentString { get; }

        IEnumerable<ITemplateTypeOutput> TemplateTypes { get; }

        IEnumerable<ITemplateCardinalityOutput> TemplateCardinalities { get; }

        IEnumerable<ITemplateOperationOutput> TemplateOperations { get; }

        IEquationOutput Equation { get; }

        IEnumerable<IPinOutput> NegatedConnections { get; }

        IEnumerable<IPinOutput> InvisibleConnections { get; }
    }
}
