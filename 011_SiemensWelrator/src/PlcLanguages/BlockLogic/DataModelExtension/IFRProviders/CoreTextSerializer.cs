/*
 * Writes one ICoreText as a CoreText XML element holding its category and one Content element per
 * non-empty text, each keyed by culture LCID. With a categories store the category is written as a
 * categoryId; without one, it is written as the category's type name. CoreTextDeserializer reads
 * the same element and attribute names back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.DataModelExtension;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DataModelExtension.IFRProviders
{
    internal class CoreTextSerializer
    {
        internal const string ElementName = "CoreText";
        internal const String AttributeNameCategory = "category";
        //Current serialization format: A reference to "category" is contained.
        internal const String AttributeNameCategoryId = "categoryId";

        internal const String ElementNameContent = "Content";
        internal const String AttributeNameCulture = "culture";

        private readonly ICoreText coreText;

        internal CoreTextSerializer(ICoreText coreText)
        {
            if (coreText == null)
            {
                throw new ArgumentNullException("coreText");
            }

            this.coreText = coreText;
        }

        /// <summary>
        /// culturesToSerialize limits only the localized texts, never the default text. It must not
        /// be null when the CoreText has cultures, since Enumerable.Contains throws on a null
        /// source.
        /// </summary>
        internal XElement CreateXElement(IEnumerable<CultureInfo> culturesToSerialize, ICoreTextCategoriesIFRStore textCategoriesStore = null)
        {
            ICoreObject category = this.coreText.Category;            
            XElement result = new XElement(XName.Get(CoreTextSerializer.ElementName));
            // When a store is passed, the category must already be registered in it, because GetID
            // throws for unknown categories.
            if (textCategoriesStore == null)
            {
                //Alternative serialization format: The category type name is contained directly.
                result.Add(new XAttribute(XName.Get(CoreTextSerializer.AttributeNameCategory), category.GetObjectType().FullName));
            }
            else
            {
                //Current serialization format: Only the ID of the category is referenced.
                result.Add(new XAttribute(XName.Get(CoreTextSerializer.AttributeNameCategoryId), textCategoriesStore.GetID(category)));
            }

            String defaultText = this.coreText.DefaultText;
            // A null or empty default text writes no Content element, so the deserializer never
            // assigns DefaultText for it.
            if (!String.IsNullOrEmpty(defaultText))
            {
                XElement successorElement = new XElement(XName.Get(CoreTextSerializer.ElementNameContent));
                // The default text is tagged with the invariant culture's LCID 127, which the
                // deserializer maps back to DefaultText.
                successorElement.Add(new XAttribute(XName.Get(CoreTextSerializer.AttributeNameCulture), CultureInfo.InvariantCulture.LCID));

                successorElement.Value = defaultText;
                result.Add(successorElement);
            }

            IEnumerable<CultureInfo> availableLocalizations = this.coreText.GetAllCultures();
            foreach (CultureInfo culture in availableLocalizations)
            {
                if(culturesToSerialize.Contains(culture))
                {
                    String localizedText = this.coreText[culture];
                    // Empty localized texts are dropped as well. A culture that is requested but
                    // absent from the CoreText is never visited, because the loop runs over the
                    // CoreText's own cultures.
                    if (!String.IsNullOrEmpty(localizedText))
                    {
                        XElement successorElement = new XElement(XName.Get(CoreTextSerializer.ElementNameContent));
                        successorElement.Add(new XAttribute(XName.Get(CoreTextSerializer.AttributeNameCulture), culture.LCID));

                        successorElement.Value = localizedText;
                        result.Add(successorElement);
                    }
                }
            }

            return result;
        }
    }
}
