using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.DataInterface
{
    /// <summary>
    /// Common input data for all part kinds here.
    /// </summary>
    internal interface IPartData : IPurgeData
    {
        /// <summary>
        /// gets the global unique ident of Xml Element
        /// </summary>
        int? UId { get; }

        /// <summary>
        /// gets the gate name
        /// </summary>
        string Gate { get; }

        /// <summary>
        /// gets the apply state or null
        /// </summary>
        bool? DisableENO { get; }

          /// <summary>
        /// gets the comment associated with this part
        /// </summary>
        int? CommentId { get; }

        /// <summary>
        /// gets the CommentString associated with this part
        /// </summary>
        string CommentString { get; }
        
        /// <summary>
        /// gets all templatetypes which are used for the parts
        /// </summary>
        IList<ITemplateTypeData> TemplateTypes { get; }

        /// <summary>
        /// gets all templatecardinalities which are used for the parts
        /// </summary>
        IList<ITemplateCardinalityData> TemplateCardinalities { get; }

        /// <summary>
        /// gets all templateoperations which are used for the parts
        /// </summary>
        IList<ITemplateOperationData> TemplateOperations { get; }

        /// <summary>
        /// gets the equation data associated with this Part
        /// </summary>
        IEquationData Equation { get; }        

        /// <summary>
        /// Pins drawn negated on this part.
        /// </summary>
        IList<IPinData> NegatedConnections { get; }

        /// <summary>
        /// Pins hidden on this part.
        /// </summary>
        IList<IPinData> InvisibleConnections { get; }
    }
}
