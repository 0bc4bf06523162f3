/*
 * Binds a template variable name to a cardinality count, immutable once built.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.SharedModel.DataImpl
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface;

    /// <inheritdoc cref="ITemplateBaseData"/>
    /// <inheritdoc cref="ITemplateCardinalityData"/>
    /// <summary>
    /// DTO <see cref="ITemplateCardinalityData"/>.
    /// </summary>
    internal class TemplateCardinalityData : ITemplateCardinalityData
    {
        /// <inheritdoc/>
        public string VariableName { get; }

        /// <inheritdoc/>
        public int Cardinality { get; }

        /// <inheritdoc/>
        public TemplateCardinalityData(string variableName, int cardinality)
        {
            // The name is not validated, so null or duplicate names are kept as given.
            this.VariableName = variableName;
            // Any int is accepted; zero or negative values are not rejected here.
            this.Cardinality = cardinality;
        }
    }
}
