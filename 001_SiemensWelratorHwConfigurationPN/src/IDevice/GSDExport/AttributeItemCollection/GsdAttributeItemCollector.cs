using System;
using System.Collections.Generic;
using System.Text;

using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport.AttributeItemCollection
{
    /// <summary>
    /// Provides an implementation of the IGsdAttributeItemCollector interface
    /// </summary>
    internal class GsdAttributeItemCollector : IGsdAttributeItemCollector
    {
        /// <summary>
        /// Contains all IGsdAttributeItems in the sort order they were added
        /// by the IGsdAttributeItemCollector.AddAttributeItem method
        /// </summary>
        private IList<IGsdAttributeItem> m_GsdAttributeItems;

        /// <summary>
        /// Initializes a new instance of the GsdAttributeItemCollector class
        /// </summary>
        public GsdAttributeItemCollector()
        {
            // A List keeps the order in which items were added, and that order becomes the order
            // in the output string.
            m_GsdAttributeItems = new List<IGsdAttributeItem>();
        }

        /// <summary>
        ///  Adds an IGsdAttributeItem to the collection
        /// </summary>
        /// <param name="gsdAttributeItem">An IGsdAttributeItem instance</param>
        public void AddAttributeItem(IGsdAttributeItem gsdAttributeItem)
        {
            // Null items are rejected here, so BuildCollectionString can call every item without a
            // null check.
            if (gsdAttributeItem == null)
            {
                throw new ArgumentNullException("gsdAttributeItem");
            }

            m_GsdAttributeItems.Add(gsdAttributeItem);
        }

        /// <summary>
        /// Builds a string container for this collection depend on the interpretation of the
        /// collection items. For more informations see IGsdAttributeItem.GetItem method.
        /// </summary>
        /// <param name="coreObject">A coreobject to process</param>
        /// <returns>Returns a string according the ISO_8859-1 encoding except delimiter character ';'</returns>
        public string BuildCollectionString(ICoreObject coreObject)
        {
            StringBuilder collectionBuilder = new StringBuilder();

            foreach(IGsdAttributeItem gsdAttributeItem in this.m_GsdAttributeItems)
            {
                string item = gsdAttributeItem.GetItem(coreObject);

                // Empty or whitespace-only results are skipped, so no empty segments or stray
                // separators appear. For example, "A", "" and "B" give "A;B".
                if (!string.IsNullOrWhiteSpace(item))
                {
                    // The separator goes only between items, never before the first one or after
                    // the last one.
                    if (collectionBuilder.Length > 0)
                    {
                        collectionBuilder.Append(";");
                    }

                    collectionBuilder.Append(item);
                } 
            }

            return collectionBuilder.ToString();
        }
    }
}
