/*
 * Binds a template variable name to an operation string, and neither value can change after
 * construction.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.SharedModel.DataImpl
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface;

    /// <inheritdoc cref="ITemplateBaseData"/>
    /// <inheritdoc cref="ITemplateOperationData"/>
    /// <summary>
    /// DTO <see cref="ITemplateOperationData"/>.
    /// </summary>
    internal class TemplateOperationData : ITemplateOperationData
    {
        /// <inheritdoc/>
        public string VariableName { get; }

        /// <inheritdoc/>
        public string Operation { get; }

        /// <inheritdoc/>
        public TemplateOperationData(string variableName, string operation)
        {
            // Stored unchecked, so null or empty names pass through.
            this.VariableName = variableName;
            // The operation text is kept verbatim, with no parsing or validation.
            this.Operation = operation;
        }
    }
}
