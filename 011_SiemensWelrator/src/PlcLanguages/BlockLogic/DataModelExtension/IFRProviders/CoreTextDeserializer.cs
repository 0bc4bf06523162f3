/*
 * Rebuilds an ICoreText from the XML that CoreTextSerializer writes, in the context of a given
 * parent object. The category comes either from a categoryId resolved through the categories store
 * or from a category attribute holding the type name. Each Content element sets the default text
 * or one localized text, after making sure its culture is known to the context.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DataModelExtension.IFRProviders
{
    internal class CoreTextDeserializer
    {
        private readonly ICoreObject parentForCoreTexts;
        private readonly ICoreTextCategoriesIFRStore textCategoriesStore;

        internal CoreTextDeserializer(ICoreObject parentForCoreTexts, ICoreTextCategoriesIFRStore textCategoriesStore = null)
        {
            this.parentForCoreTexts = parentForCoreTexts;
            this.textCategoriesStore = textCategoriesStore;
        }

        internal ICoreText Deserialize(XElement serializedEntry)
        {
            // When a categoryId is present a store must have been passed, since
            // textCategoriesStore defaults to null; an id the store does not know gives a null
            // category name.
            XAttribute attribute = serializedEntry.Attribute(XName.Get(CoreTextSerializer.AttributeNameCategoryId));
            String categoryName = String.Empty;
            if (attribute != null)
            {
                //Current serialization format: CoreText is referencing a category using an ID.
                categoryName = this.textCategoriesStore.GetCategoryTypeName(UInt32.Parse(attribute.Value));
            }
            else
            {
                //Alternative serialization format: CoreText is containing the category type name directly.
                categoryName = serializedEntry.Attribute(XName.Get(CoreTextSerializer.AttributeNameCategory)).Value;
            }

            ICoreText coreText = CoreText.CreateInstance(this.parentForCoreTexts.Context, categoryName);

            foreach (XElement element in serializedEntry.Elements(CoreTextSerializer.ElementNameContent))
            {
                // The culture attribute must exist and parse as an integer LCID; the invariant
                // culture's LCID 127 selects DefaultText instead of a localized entry.
                Int32 cultureLCID = Int32.Parse(element.Attribute(XName.Get(CoreTextSerializer.AttributeNameCulture)).Value);
                AddMissingCultures(coreText, cultureLCID);

                if (cultureLCID == CultureInfo.InvariantCulture.LCID)
                {
                    coreText.DefaultText = element.Value;
                }
                else
                {
                    CultureInfo culture = CultureInfo.GetCultureInfo(cultureLCID);
                    coreText[culture] = element.Value;
                }
            }
            return coreText;
        }

        private void AddMissingCultures(ICoreText createdCoreText, Int32 cultureLCID)
        {
            // Looks at the cultures already present on the new CoreText and adds the culture to
            // the parent's context only when it is missing, which applies to the invariant LCID
            // too.
            IEnumerable<Int32> existingLCIDs = createdCoreText.GetAllCultures().Select(x => x.LCID);
            if (!existingLCIDs.Contains(cultureLCID))
            {
                CommentUtilities.AddCulture(this.parentForCoreTexts.Context, CultureInfo.GetCultureInfo(cultureLCID));
            }
        }
    }
}
