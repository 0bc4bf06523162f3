/*
 * Applies serialized extension data bags to a core object. DeserializeContent hands each child
 * element of an ExtensionDataBags root to StandardDataBagDeserializer for the host object.
 * CreateInitializer reads an XML subtree into memory at once and returns an initializer. When that
 * initializer later runs on an object, it finds the object's IDataBagHostDeserializer service and
 * feeds it the stored XML.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic.DataModelExtension.IFRProviders;
using Siemens.Welrator.PlcLanguages.DataModelExtension;
using System;
using System.Xml;
using System.Xml.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DataModelExtension.IFRProviders
{
    internal class DataBagHostDeserializer : IDataBagHostDeserializer
    {
        private readonly ICoreObject coreObject;

        public DataBagHostDeserializer(ICoreObject coreObject)
        {
            this.coreObject = coreObject;
        }

        #region IDataBagHostDeserializer

        void IDataBagHostDeserializer.DeserializeContent(XElement serializedContent)
        {
            if (serializedContent == null)
            {
                throw new ArgumentNullException("serializedContent");
            }

            // Every direct child element is treated as one data bag; the root itself and
            // non-element nodes are not processed.
            foreach (XElement dataBagElement in serializedContent.Elements())
            {
                // Triggers the standard mechanism for selecting and calling the registered deserializer for the data bag content.
                StandardDataBagDeserializer.DeserializeFromContent(dataBagElement, this.coreObject);
            }
        }

        #endregion

        internal static ICustomObjectInitializer CreateInitializer(XmlReader xmlReader)
        {
            // The reader must be positioned on the element that starts the subtree. The whole
            // subtree is loaded now, so the initializer no longer depends on the reader.
            XElement dataBagRoot = XElement.Load(xmlReader.ReadSubtree());

            return new DataBagHostInitializer(dataBagRoot);
        }

        #region Private classes
        private class DataBagHostInitializer : ICustomObjectInitializer
        {
            private readonly XElement dataBagRoot;

            public DataBagHostInitializer(XElement dataBagRoot)
            {
                this.dataBagRoot = dataBagRoot;
            }

            #region ICustomObjectInitializer

            void ICustomObjectInitializer.Initialize(ICoreObject coreObject)
            {
                DeserializeDataBagHost(coreObject, this.dataBagRoot);
            }

            #endregion

            /// <summary>
            /// Throws ArgumentException when the target object offers no IDataBagHostDeserializer
            /// service; on success it always returns true, a value Initialize ignores.
            /// </summary>
            private static Boolean DeserializeDataBagHost(ICoreObject coreObject, XElement dataBag)
            {
                if (coreObject == null)
                {
                    throw new ArgumentNullException("coreObject");
                }

                if (dataBag == null)
                {
                    throw new ArgumentNullException("dataBag");
                }

                IServiceProvider provider = coreObject != null ? coreObject as IServiceProvider : null;
                IDataBagHostDeserializer deserializer = provider != null ? provider.GetService(typeof(IDataBagHostDeserializer)) as IDataBagHostDeserializer : null;

                if (deserializer == null)
                {
                    throw new ArgumentException("Could not retrieve the responsible deserializer!");
                }

                deserializer.DeserializeContent(dataBag);
                return true;
            }
        }
        #endregion
    }
}
