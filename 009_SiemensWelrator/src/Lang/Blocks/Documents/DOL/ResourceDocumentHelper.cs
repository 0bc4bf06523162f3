/*
 * Builds ResourceDocumentContentParts that hold one Resource per culture under a part id. One
 * overload reads a multilingual core text attribute for every culture the culture manager reports
 * as used. The dictionary overloads copy a culture-to-text dictionary as it stands.
 * UpdateResourceDocumentContent then sets a part's id and adds the part to a content.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Blocks.Documents.DOLInternal;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    internal static class ResourceDocumentHelper
    {
        internal static ResourceDocumentContentPart CreateResourceDocumentContentPart(IIECPLObject businessLogicObject, string partId, CoreTextAttribute comment)
        {
            var resourceDocumentContentPart = new ResourceDocumentContentPart(partId);

            var cultureManager = ((IBusinessLogicObject)businessLogicObject).CoreObject.Context.EnvironmentRootObject.AccessService<ICultureManager>();
            // Cultures come from the environment's culture manager, not from the attribute, so
            // every used culture gets a resource even when the attribute has no text for it.
            var usedCultures = cultureManager.GetUsedCultures().ToList();

            foreach (CultureInfo culture in usedCultures)
            {
                // Missing text becomes an empty string. Example: a comment only in English, with
                // German also in use, yields a German resource with "".
                var commentText = comment[culture] ?? string.Empty;
                var resource = new Resource(culture, commentText);
                resourceDocumentContentPart.AddResource(resource);
            }

            return resourceDocumentContentPart;
        }

        internal static ResourceDocumentContentPart CreateResourceDocumentContentPart(string partId, IDictionary<CultureInfo, string> commentDictionary)
        {
            var resourceDocumentContentPart = new ResourceDocumentContentPart(partId);

            // Entries are copied in the dictionary's enumeration order, and null values stay null,
            // unlike in the overload above.
            foreach (var kvPair in commentDictionary)
            {
                var commentText = kvPair.Value;
                var resource = new Resource(kvPair.Key, commentText);
                resourceDocumentContentPart.AddResource(resource);
            }

            return resourceDocumentContentPart;
        }

        /// <summary>
        /// A part holding the texts of the dictionary, one resource per culture, for the factory's documents; its id is set
        /// when it is added to a document's content (<see cref="UpdateResourceDocumentContent"/>).
        /// </summary>
        internal static IResourceDocumentContentPart CreateResourceDocumentContentPart(ISplDocumentFactory documentFactory, IDictionary<CultureInfo, string> textDictionary)
        {
            // The document factory is not used; the string cast selects the dictionary overload,
            // which returns a part with a null id.
            return CreateResourceDocumentContentPart((string)null, textDictionary);
        }

        /// <summary>Gives the part its id and adds it to the content.</summary>
        internal static void UpdateResourceDocumentContent(IResourceDocumentContent resourceDocumentContent, IResourceDocumentContentPart resourceDocumentContentPart, string id)
        {
            // The id is set on the passed part itself, overwriting any earlier id, before the part
            // is added.
            resourceDocumentContentPart.Id = id;
            resourceDocumentContent.AddResourceDocumentPart(resourceDocumentContentPart);
        }
    }
}
