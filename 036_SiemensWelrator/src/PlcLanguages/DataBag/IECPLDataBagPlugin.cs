/*
 * Stores string attributes as child elements of an "Expando" root in an XML document held in the
 * data bag's blob. Reads parse the blob afresh through GetRootElement. Writes load the document,
 * change or remove children and save the whole document back. Undo deletion sets a flag that makes
 * reads return empty and writes do nothing, and undo creation clears it. Host refreshes and both
 * undo cases raise EventDataBagChanged.
 */
using Siemens.Welrator.PlcLanguages.DataModelExtension;
using System;
using System.Linq;
using System.Xml.Linq;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.IECPLTextEditor;
using System.IO;


namespace Siemens.Welrator.PlcLanguages.DataBag
{
    /// <summary>
    /// Accesses the extension data bag of the IECPLEditor
    /// for generic information like fingerprint versions of code blocks.
    /// </summary>
    public class IECPLDataBagPlugin : ExtensionDataBagPluginBase, IIECPLDataBagPlugin
    {
        /// <summary>
        /// Action is internal and fixed by the constructor, so only code in this assembly can read
        /// which change occurred.
        /// </summary>
        public class DataBagChangedEventArgs : EventArgs
        {
            private ChangeAction m_Action;

            internal ChangeAction Action
            {
                get
                {
                    return this.m_Action;
                }
                private set
                {
                    this.m_Action = value;
                }
            }

            internal DataBagChangedEventArgs(ChangeAction changeAction)
                : base()
            {
                m_Action = changeAction;
            }
        }

        public enum ChangeAction
        {
            Changed,
            Deleted,
            Created
        }

        public event EventHandler<DataBagChangedEventArgs> EventDataBagChanged;

        /// <summary>
        /// Name of the root element whose children, named by attribute id, hold the attribute
        /// values.
        /// </summary>
        const string cRootForAttributes = "Expando";

        readonly IExtensionDataBagHostServices hostServices;
        readonly IExtensionDataBagFullAccess dataBagAccess;
        /// <summary>
        /// True while undo has deleted the bag; every read and write checks it before touching the
        /// blob.
        /// </summary>
        bool isDataBagDeleted;

        public IECPLDataBagPlugin(IExtensionDataBag dataBag, IExtensionDataBagHostServices hostServices)
            : base(dataBag)
        {
            if (dataBag == null)
            {
                throw new ArgumentNullException("dataBag", "The parameter must not be null!");
            }

            this.hostServices = hostServices;

            // The plugin reads and writes the blob only through this full-access interface, so
            // construction fails without it.
            this.dataBagAccess = (IExtensionDataBagFullAccess)this.hostServices.GetService(typeof(IExtensionDataBagFullAccess));

            if (this.dataBagAccess == null)
            {
                throw new ArgumentException("Could not retrieve the interface IExtensionDataBagFullAccess!");
            }
        }

        /// <summary>
        /// For example, if the blob holds Expando with a child Version containing 3, asking for
        /// Version returns "3". A deleted bag, an empty blob, a missing root or a missing child all
        /// give an empty string.
        /// </summary>
        public string GetAttributeValue(string attributeID)
        {
            XElement rootElement = this.GetRootElement();
            if (rootElement == null)
            {
                return string.Empty;
            }

            // Only direct children of the root are searched, and when ids are duplicated the first
            // one wins.
            var matchingXmlElements = from el in rootElement.Elements(attributeID) select el;
            XElement attributeElement = matchingXmlElements.FirstOrDefault();

            return attributeElement == null ? string.Empty : attributeElement.Value;
        }

        public void SetAttributeValue(string attributeID, string attributeValue)
        {
            XElement rootElement = null;

            if (this.isDataBagDeleted)
            {
                return;
            }

            XDocument xmlDocument;
            CoreBlob dataBagBlob = dataBagAccess.Data;
            using (Stream inputStream = dataBagBlob.GetStream(BlobMode.Read, FileAccess.Read))
            {
                // An empty blob means nothing has been written yet, so a new document is built
                // instead of parsing.
                if (inputStream.Length == 0)
                {
                    xmlDocument = new XDocument();
                }
                else
                {
                    xmlDocument = SecureXDocument.Load(inputStream);
                    var matchingXmlElements = from el in xmlDocument.Elements(cRootForAttributes) select el;
                    rootElement = matchingXmlElements.FirstOrDefault();
                }
            }

            // Covers the new-document case by adding the root before the value is set.
            if (rootElement == null)
            {
                xmlDocument.Add(new XElement(cRootForAttributes));
                rootElement = xmlDocument.Element(cRootForAttributes);
            }

            // Updates the first child with this id or adds one; a null value removes that child,
            // as XElement.SetElementValue does.
            rootElement.SetElementValue(attributeID, attributeValue);
            using (Stream outputStream = dataBagBlob.GetStream(BlobMode.Write, FileAccess.Write))
            {
                xmlDocument.Save(outputStream);
            }

            // The blob is reassigned only after the using block has closed the write stream.
            dataBagAccess.Data = dataBagBlob;
        }

        /// <summary>
        /// Removes every child with this id and saves again even when nothing matched; it writes
        /// nothing when the bag is deleted, the blob is empty or the root is missing.
        /// </summary>
        public void RemoveAttribute(string attributeID)
        {
            XElement rootElement = this.GetRootElement();
            if (rootElement == null)
            {
                return;
            }

            // Retrieve the attribute
            var matchingXmlElements = from el in rootElement.Elements(attributeID) select el;
            matchingXmlElements.Remove();
            
            // Save the XML document again
            CoreBlob dataBagBlob = dataBagAccess.Data;
            using (Stream outputStream = dataBagBlob.GetStream(BlobMode.Write, FileAccess.Write))
            {
                rootElement.Document.Save(outputStream);
            }

            dataBagAccess.Data = dataBagBlob;
        }

        protected override void RefreshCachedData()
        {
            base.RefreshCachedData();
            this.FireDataBagChanged(new DataBagChangedEventArgs(ChangeAction.Changed));
        }

        /// <summary>
        /// The flag is set before subscribers are notified, so a handler that reads attributes
        /// already sees the bag as empty.
        /// </summary>
        protected override void OnDeletedByUndo()
        {
            base.OnDeletedByUndo();
            this.isDataBagDeleted = true;
            this.FireDataBagChanged(new DataBagChangedEventArgs(ChangeAction.Deleted));
        }

        protected override void OnCreatedByUndo()
        {
            base.OnCreatedByUndo();
            this.isDataBagDeleted = false;
            this.FireDataBagChanged(new DataBagChangedEventArgs(ChangeAction.Created));
        }

        /// <summary>
        /// Raises the event with this plugin as sender; nothing happens when no handler is
        /// attached.
        /// </summary>
        private void FireDataBagChanged(DataBagChangedEventArgs e)
        {
            if (this.EventDataBagChanged != null)
            {
                this.EventDataBagChanged(this, e);
            }
        }

        /// <summary>
        /// Returns the root of a newly parsed copy, so edits to it reach the blob only when saved
        /// explicitly.
        /// </summary>
        private XElement GetRootElement()
        {
            if (isDataBagDeleted)
            {
                return null;
            }

            using (Stream blobStream = this.dataBagAccess.Data.GetStream(BlobMode.Read, FileAccess.Read))
            {
                if (blobStream.Length <= 0)
                {
                    return null;
                }

                XDocument xmlDocument = SecureXDocument.Load(blobStream);
                var matchingXmlElements = from el in xmlDocument.Elements(cRootForAttributes) select el;
                return matchingXmlElements.FirstOrDefault();
            }
        }
    }
}
