/*
 * Collects the data bags of one host into an ExtensionDataBags element, optionally only those
 * flagged Reduced, and returns null when no bag produces an element.
 */
using Siemens.Welrator.PlcLanguages.DataModelExtension;
using System;
using System.Linq;
using System.Xml.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DataModelExtension.IFRProviders
{
    class DataBagHostSerializer<T> : IDataBagHostSerializer
        where T : IExtensionDataBag
    {
        private readonly IDataBags<T> dataBags;

        public DataBagHostSerializer(IDataBags<T> dataBags)
        {
            this.dataBags = dataBags;
        }

        #region IDataBagHostSerializer

        XElement IDataBagHostSerializer.GetSerializedContent(Boolean processReducedContent)
        {
            XElement root = new XElement(XName.Get("ExtensionDataBags"));
            // With processReducedContent every bag lacking the Reduced flag is skipped; for
            // example, of three bags with one flagged Reduced only that one is serialized. Bags
            // whose serializer returns null are left out.
            foreach (T dataBag in this.dataBags.DataBags.Where(a => processReducedContent ? a.Behavior.HasFlag(DataBagBehavior.Reduced) : true))
            {
                XElement successorElement = StandardDataBagSerializer.GetXElement(dataBag);
                if (successorElement != null)
                {
                    root.Add(successorElement);
                }
            }

            return root.HasElements ? root : null;
        }

        #endregion
    }
}
