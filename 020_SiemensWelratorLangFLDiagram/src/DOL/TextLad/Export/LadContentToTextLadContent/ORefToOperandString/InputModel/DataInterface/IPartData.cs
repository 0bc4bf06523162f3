using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataInterface
{
    /// <summary>
    /// Common input data for every part kind, purged through IPurgeDataTextLad.
    /// </summary>
    internal interface IPartData : IPurgeDataTextLad
    {
        /// <summary>
        /// gets the global unique ident of Xml Element
        /// </summary>
        int? UId { get; }

        /// <summary>
        /// Gate name of the part.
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
        /// gets all template cardinalities are used for the parts
        /// </summary>
        IList<ITemplateCardinalityData> TemplateCardinalities { get; }

        /// <summary>
        /// gets all template operations are used for the parts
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
