/*
 * Assigns numeric ids to CoreText categories so that serialized CoreTexts can reference a category
 * by id instead of repeating its type name. It also writes and reads that id table as a
 * CoreCategories XML element. One constructor numbers a set of category objects for writing. The
 * other reads the id table from XML and defers creating each category object until GetCategory
 * asks for it. GetID serves the serializer, GetCategoryTypeName and GetCategory serve the
 * deserializer, and GetDataObject writes every category currently mapped to an id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.DataModelExtension;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DataModelExtension.IFRProviders
{
    /// <summary>
    /// Used for managing the category-IDs for serializing a collection of CoreTexts.
    /// </summary>
    class CoreTextCategoriesStore : ICoreTextCategoriesIFRStore
    {
        #region Private types
        /// <summary>
        /// Holds either a ready category object or the type name and context needed to get or
        /// create it on first access to Category.
        /// </summary>
        private class CoreCategoryDelayedCreator
        {
            private readonly String categoryTypeName;
            private ICoreObject coreCategory;
            private readonly ICoreContext coreContext;

            internal CoreCategoryDelayedCreator(String categoryTypeName, ICoreContext coreContext)
            {
                this.categoryTypeName = categoryTypeName;
                this.coreContext = coreContext;
            }

            internal CoreCategoryDelayedCreator(ICoreObject coreCategory)
            {
                this.coreCategory = coreCategory;
            }

            internal ICoreObject Category
            {
                get
                {
                    // The category is resolved once and later reads return the cached object. An
                    // instance built from a ready category has no context or type name.
                    if (this.coreCategory == null)
                    {
                        this.coreCategory = CommentUtilities.GetOrCreateCategory(this.coreContext, false, this.categoryTypeName);
                    }

                    return this.coreCategory;
                }
            }

            internal String CategoryTypeName
            {
                get { return this.categoryTypeName; }
            }

            /// <summary>
            /// True once Category has been read, or from the start for an instance built from a
            /// ready category.
            /// </summary>
            internal Boolean HasCategory
            {
                get { return this.coreCategory != null; }
            }
        }
        #endregion

        #region Fields
        public const String ContainerElementName = "CoreCategories";
        private const String CategoryElementName = "Category";
        /// <summary>
        /// Only entries in this map are written by GetDataObject; in the XML-reading mode it starts
        /// empty and grows as GetCategory resolves ids.
        /// </summary>
        private readonly Dictionary<ICoreObject, UInt32> categoryToIdDictionary = new Dictionary<ICoreObject, UInt32>();
        private readonly Dictionary<UInt32, CoreCategoryDelayedCreator> idToCategoryDictionary = new Dictionary<UInt32, CoreCategoryDelayedCreator>();
        #endregion

        #region Constructors
        internal CoreTextCategoriesStore(IEnumerable<ICoreObject> coreTextCategories)
        {
            if (coreTextCategories == null)
            {
                throw new ArgumentNullException("coreTextCategories");
            }

            // Ids start at 1 and follow first appearance after Distinct: categories [A, B, A, C]
            // get A=1, B=2, C=3.
            UInt32 idCounter = 1;
            foreach (ICoreObject category in coreTextCategories.Distinct())
            {
                this.categoryToIdDictionary.Add(category, idCounter);
                idCounter++;
            }
        }

        internal CoreTextCategoriesStore(XElement serializedElement, ICoreContext coreContext)
        {
            if (serializedElement == null)
            {
                throw new ArgumentNullException("serializedElement");
            }

            if (coreContext == null)
            {
                throw new ArgumentNullException("coreContext");
            }

            if (serializedElement.Name != CoreTextCategoriesStore.ContainerElementName)
            {
                throw new ArgumentException("The parameter cannot be processed!", "serializedElement");
            }

            // Only direct child elements named Category are read; text, comments and other
            // elements are skipped. Each one needs an id attribute holding a UInt32, otherwise
            // reading it throws, and a repeated id makes Dictionary.Add throw.
            IEnumerable<XElement> categoryElements = serializedElement.Nodes().Where(
                a => a.NodeType == XmlNodeType.Element && ((XElement)a).Name == CoreTextCategoriesStore.CategoryElementName).Cast<XElement>();

            foreach (XElement categoryElement in categoryElements)
            {
                // The element text is the category type name, as written by GetDataObject.
                String categoryTypeName = categoryElement.Value;
                UInt32 categoryID = UInt32.Parse(categoryElement.Attribute("id").Value);
                this.idToCategoryDictionary.Add(categoryID, new CoreCategoryDelayedCreator(categoryTypeName, coreContext));
            }
        }
        #endregion

        #region ICoreTextCategoriesIFRStore Members
        UInt32 ICoreTextCategoriesIFRStore.GetID(ICoreObject category)
        {
            if (category == null)
            {
                throw new ArgumentNullException("category");
            }

            if (category.IsDeleted)
            {
                throw new ArgumentException("The passed core-object has been deleted already!", "category");
            }

            // The category must have been registered, either by the constructor or by GetCategory;
            // otherwise the indexer throws KeyNotFoundException.
            return this.categoryToIdDictionary[category];
        }

        ICoreObject ICoreTextCategoriesIFRStore.GetCategory(UInt32 categoryID)
        {
            CoreCategoryDelayedCreator creator = null;
            if (this.idToCategoryDictionary.TryGetValue(categoryID, out creator))
            {
                if(creator.HasCategory)
                {
                    return creator.Category;
                }
                else
                {
                    //This can happen if the category was not serialized but associated with an id.
                    ICoreObject category = creator.Category;
                    // Registering the newly resolved category lets GetID and GetDataObject see it.
                    // If two ids resolve to the same category object, the second Add throws
                    // ArgumentException.
                    this.categoryToIdDictionary.Add(category, categoryID);
                    return category;
                }
            }
            else
            {
                // Unknown ids yield null rather than an exception.
                return null;
            }
        }

        String ICoreTextCategoriesIFRStore.GetCategoryTypeName(UInt32 categoryID)
        {
            CoreCategoryDelayedCreator creator = null;
            if (this.idToCategoryDictionary.TryGetValue(categoryID, out creator))
            {
                // Returns the stored name without resolving or creating the category object.
                return creator.CategoryTypeName;
            }
            else
            {
                return null;
            }
        }
        #endregion

        #region IDataObject Members
        public XElement GetDataObject()
        {
            XElement root = new XElement(XName.Get(CoreTextCategoriesStore.ContainerElementName));
            // All element values contain the values of the respective categories!
            foreach (KeyValuePair<ICoreObject, UInt32> entry in this.categoryToIdDictionary)
            {
                XElement successorElement = new XElement(XName.Get(CoreTextCategoriesStore.CategoryElementName));
                successorElement.Add(new XAttribute(XName.Get("id"), entry.Value));
                // The value is the full name of the category's object type, which is what the XML
                // constructor reads back as the type name; entries appear in dictionary
                // enumeration order.
                successorElement.Value = entry.Key.GetObjectType().FullName;
                root.Add(successorElement);
            }

            return root;
        }
        #endregion
    }
}
