/*
 * Holds a key, a value and a type name as three immutable strings.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.SharedModel.DataImpl
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface;

    /// <inheritdoc cref="ITemplateValueData"/>
    /// <summary>
    /// DTO <see cref="ITemplateValueData"/>.
    /// </summary>
    internal class TemplateValueData : ITemplateValueData
    {
        /// <inheritdoc/>
        public TemplateValueData(string key, string value, string type)
        {
            // Keys are not checked for null or uniqueness here.
            this.Key = key;
            this.Value = value;
            // The type is a plain string rather than a type object, so its format is whatever the
            // caller passes.
            this.Type = type;
        }

        /// <inheritdoc/>
        public string Key { get; }

        /// <inheritdoc/>
        public string Value { get; }

        /// <inheritdoc/>
        public string Type { get; }
    }
}
