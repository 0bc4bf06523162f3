/*
 * Turns the resource parts gathered for a block into serialized text. Each part becomes one
 * multilingual text keyed by the part id and holding its non-empty translations. The whole list is
 * then converted to a data model and passed to the injected parser's Serialize.
 */
namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    using Siemens.Welrator.Lang.Blocks.Documents.DOLInternal;
    using Siemens.Welrator.Lang.DBE;
    using Siemens.Welrator.Lang.Documents.DOL;
    using Siemens.Welrator.Lang.Documents.DOLInternal;
    using Siemens.Welrator.Lang.ResourceHandling.DOLInternal;
    using System;
    using System.Linq;

    internal class MlcContentBuilder : IContentBuilder
    {
        private IYamlParser m_YamlParser;

        public MlcContentBuilder(
            IYamlParser yamlParser)
        {
            // A null parser fails here with ArgumentNullException rather than later at
            // serialization.
            m_YamlParser = yamlParser ?? throw new ArgumentNullException(nameof(yamlParser));
        }

        /// <inheritdoc/>
        public string PrepareContent(
            IResourceDocumentContent resourceDocumentContent)
        {
            var multiLingualTexts = new MultiLingualTexts();
            foreach (var resourceDocumentPart in resourceDocumentContent.ResourceDocumentParts)
            {
                var multiLingualText = new MultiLingualText
                {
                    Id = resourceDocumentPart.Id
                };
                // Cultures are sorted by name with ordinal comparison, e.g. "de-DE" before
                // "en-US", so the output order depends neither on input order nor on the current
                // culture.
                foreach (var resource in resourceDocumentPart.Resources
                    .OrderBy(resource => resource.Culture.Name, StringComparer.Ordinal))
                {
                    // Leave out translations without any effective content.
                    if (!string.IsNullOrEmpty(resource.Text))
                    {
                        multiLingualText.Translations.Add(resource.Culture.Name, resource.Text);
                    }
                }
                // A part whose texts are all empty is still added, with no translations.
                multiLingualTexts.MultiLingualTextList.Add(multiLingualText);
            }

            var dolDatamodel = ResourceDocumentData.FromMultilingualTexts(multiLingualTexts);
            return m_YamlParser.Serialize(dolDatamodel);
        }
    }
}
