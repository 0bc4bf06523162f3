/*
 * Serializable shape of a resource file, with conversions to and from MultiLingualTexts. Each list
 * entry pairs an id with its map of culture name to text. Both conversions copy entries one to
 * one, and a null input or null list gives an empty result.
 */
using Siemens.Automation.YamlDotNetAdapter;
using Siemens.Welrator.Lang.DBE;
using System.Collections.Generic;
using System.Linq;
using YamlDotNet.Serialization;

namespace Siemens.Welrator.Lang.Documents.DOL
{
    public class ResourceDocumentData
    {
        #region Public Methods

        public static MultiLingualTexts ToMultiLingualTexts(ResourceDocumentData resourceDocument)
        {
            var multilingualTexts = resourceDocument?.MultiLingualTextList
                ?.Select(value => new MultiLingualText(value.Id, value.Map))?.ToList() ?? new List<MultiLingualText>();

            var multiLingualTextROCollection = new MultiLingualTexts();
            multiLingualTextROCollection.MultiLingualTextList.AddRange(multilingualTexts);

            return multiLingualTextROCollection;
        }

        public static ResourceDocumentData FromMultilingualTexts(MultiLingualTexts multiLingualTexts)
        {
            var multilingualTexts = multiLingualTexts?.MultiLingualTextList
                ?.Select(value => new StringMapWithId(value.Id, value.Translations))?.ToList() 
                ?? new List<StringMapWithId>();

            return new ResourceDocumentData
            {
                MultiLingualTextList = multilingualTexts,
            };
        }

        #endregion Public Methods

        /// <summary>
        /// The YAML key is always MultiLingualTexts, whatever the naming convention, and a newly
        /// created object starts with an empty list.
        /// </summary>
        [YamlMember(Alias = "MultiLingualTexts", ApplyNamingConventions = false)]
        public List<StringMapWithId> MultiLingualTextList { get; set; } = new List<StringMapWithId>();
    }
}
