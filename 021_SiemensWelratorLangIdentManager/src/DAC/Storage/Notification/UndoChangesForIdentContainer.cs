/*
 * Gathers, per undo step, the created, deleted and changed idents and XML parts, external link
 * changes, and two change flags. It can write the part and ident changes to an XML string and read
 * part changes back from such text. Ident and part collections live in one
 * UndoIdentCoreObjectChanges and one XmlPartChanges, both created in the constructor and never
 * replaced, and the list properties here forward to them. Setting CreatedIdents therefore replaces
 * the list inside AllIdentCoreObjectChanges. PayloadChanged and ChangedExternalLinks are not
 * written to the XML.
 */
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml;
    using System.Xml.Linq;
    using Siemens.Automation.Basics.Xml;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Notification;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    internal class UndoChangesForIdentContainer
    {
        public UndoChangesForIdentContainer()
        {
            // PayloadChanged is not set here and so starts as false.
            this.FilcMetaChanged = false;
            this.AllPartChanges = XmlPartChanges.Create();
            this.AllIdentCoreObjectChanges = new UndoIdentCoreObjectChanges();
            this.ChangedExternalLinks = ExternalLinkChanges.CreateEmptyInstance();
        }

        public bool FilcMetaChanged { get; set; }

        public bool PayloadChanged { get; set; }

        public IList<ICoreObject> CreatedIdents
        {
            get
            {
                return this.AllIdentCoreObjectChanges.CreatedIdents;
            }

            set
            {
                this.AllIdentCoreObjectChanges.CreatedIdents = value;
            }
        }

        public IList<ICoreObject> DeletedIdents
        {
            get
            {
                return this.AllIdentCoreObjectChanges.DeletedIdents;
            }

            set
            {
                this.AllIdentCoreObjectChanges.DeletedIdents = value;
            }
        }

        public IDictionary<ICoreObject, IdentCoreObjectChanges> ChangedIdents
        {
            get
            {
                return this.AllIdentCoreObjectChanges.ChangedIdents;
            }

            set
            {
                this.AllIdentCoreObjectChanges.ChangedIdents = value;
            }
        }

        public IList<XmlPartId> CreatedParts
        {
            get
            {
                return this.AllPartChanges.CreatedParts;
            }

            set
            {
                this.AllPartChanges.CreatedParts = value;
            }
        }

        public IList<XmlPartId> DeletedParts
        {
            get
            {
                return this.AllPartChanges.DeletedParts;
            }

            set
            {
                this.AllPartChanges.DeletedParts = value;
            }
        }

        public IList<XmlPartId> ChangedParts
        {
            get
            {
                return this.AllPartChanges.ChangedParts;
            }

            set
            {
                this.AllPartChanges.ChangedParts = value;
            }
        }

        public ExternalLinkChanges ChangedExternalLinks { get; set; }

        public XmlPartChanges AllPartChanges { get; }

        public UndoIdentCoreObjectChanges AllIdentCoreObjectChanges { get; }

        /// <summary>
        /// Returns false when both lists are empty. A single created ident or created part makes it
        /// true.
        /// </summary>
        public bool HasCreatedCoreObjects
        {
            get
            {
                return this.CreatedIdents.Any()
                       || this.CreatedParts.Any();
            }
        }

        internal string Serialize2XML()
        {
            var result = new StringBuilder();
            // The writer buffers its output, so the Flush before ToString is what makes the
            // written text appear in the StringBuilder.
            var xw = XmlWriter.Create(result);
            xw.WriteStartElement("Overall_UndoChanges");
            // bool.ToString writes "True" or "False", and the empty namespace argument keeps the
            // attribute unqualified.
            xw.WriteAttributeString(
              "FILCMetaChanged", 
              string.Empty, 
              this.FilcMetaChanged.ToString());

            // add PartChanges to XML.
            this.Serialize2XML_XmlPartChanges(xw);

            // add IdentCoreObjectsChanges to XML.
            this.Serialize2XML_IdentCoreObjectChanges(xw);

            xw.WriteEndElement();
            xw.Flush();
            return result.ToString();
        }

        /// <summary>
        /// Ident lists are written as the comma-joined ToString of each object's Id, so an empty
        /// list gives an element with no text.
        /// </summary>
        private void Serialize2XML_IdentCoreObjectChanges(XmlWriter xw)
        {
            xw.WriteStartElement("IdentCoreObjectChanges");

            // CreatedIdents
            var createdIdents = ((IEnumerable<ICoreObject>)
              CreatedIdents).Select(co => co.Id.ToString()).Join(",");
            xw.WriteElementString("CreatedIdents", string.Empty, createdIdents);

            // DeletedIdents
            var deletedIdents = ((IEnumerable<ICoreObject>)
              DeletedIdents).Select(co => co.Id.ToString()).Join(",");
            xw.WriteElementString("DeletedIdents", string.Empty, deletedIdents);

            // ChangedIdents
            xw.WriteStartElement("ChangedIdents");
            // Each ChangedIdent carries an Id attribute, a comma list of changed attribute names,
            // and a ChangedLinks element. That element has one ChangedLink per link, holding the
            // relation full name, the destination id and the added and removed flags. The two end
            // calls after the loop close ChangedLinks and then ChangedIdent.
            foreach (KeyValuePair<ICoreObject, IdentCoreObjectChanges> keyValuePair in this.ChangedIdents)
            {
                xw.WriteStartElement("ChangedIdent");
                xw.WriteAttributeString("Id", string.Empty, keyValuePair.Key.Id.ToString());

                // write changed attributes
                var changedAttributes = keyValuePair.Value.ChangedAttributes
                  .Select(ac => ac.AttributeName).Join(",");
                xw.WriteElementString("ChangedAttributes", string.Empty, changedAttributes);

                xw.WriteStartElement("ChangedLinks");
                foreach (var changedLink in keyValuePair.Value.ChangedLinks)
                {
                    xw.WriteStartElement("ChangedLink");
                    xw.WriteAttributeString("RelationFullName", string.Empty, changedLink.Relation.FullName);
                    xw.WriteAttributeString("DestinationId", string.Empty, changedLink.LinkDestination.Id.ToString());
                    xw.WriteAttributeString("IsAdded", string.Empty, changedLink.IsAdded.ToString());
                    xw.WriteAttributeString("IsRemoved", string.Empty, changedLink.IsRemoved.ToString());
                    xw.WriteEndElement();
                }

                xw.WriteEndElement();
                xw.WriteEndElement();
            }

            // Closes ChangedIdents; the next call closes IdentCoreObjectChanges. End calls must
            // mirror the start calls, or later elements nest in the wrong parent.
            xw.WriteEndElement();

            // done with Ident CoreObject Changes
            xw.WriteEndElement();
        }

        /// <summary>
        /// Writes ChangedParts, CreatedParts and DeletedParts in that order as comma-joined part
        /// ids. An empty list becomes an element with no text, which the reader turns back into an
        /// empty sequence.
        /// </summary>
        internal void Serialize2XML_XmlPartChanges(XmlWriter xw)
        {
            xw.WriteStartElement("PartChanges");
            var s = ((IEnumerable<XmlPartId>)
              this.ChangedParts).Select(xpid => xpid.ToString()).Join(",");
            xw.WriteElementString(
              "ChangedParts", 
              string.Empty, 
              s);
            s = ((IEnumerable<XmlPartId>)
              this.CreatedParts).Select(xpid => xpid.ToString()).Join(",");
            xw.WriteElementString(
              "CreatedParts", 
              string.Empty, 
              s);
            s = ((IEnumerable<XmlPartId>)
              this.DeletedParts).Select(xpid => xpid.ToString()).Join(",");
            xw.WriteElementString(
              "DeletedParts", 
              string.Empty, 
              s);
            xw.WriteEndElement();
        }

        /// <summary>
        /// Elements are found by name anywhere in the document, so both the full Serialize2XML
        /// output and a lone PartChanges fragment are accepted. First throws
        /// InvalidOperationException if an element is missing. XmlPartChanges.Create takes created,
        /// deleted, changed, which differs from the written element order, so arguments are matched
        /// by name here.
        /// </summary>
        internal static XmlPartChanges XMlPartChanges_FromString(string xml)
        {
            var xDocument = SecureXDocument.Load(new StringReader(xml));
            var partsChangedString = xDocument.Descendants(XName.Get("ChangedParts")).First().Value;
            var partsCreatedString = xDocument.Descendants(XName.Get("CreatedParts")).First().Value;
            var partsDeletedString = xDocument.Descendants(XName.Get("DeletedParts")).First().Value;
            return XmlPartChanges.Create(
              ParseCommaSeparatedList(partsCreatedString), 
              ParseCommaSeparatedList(partsDeletedString), 
              ParseCommaSeparatedList(partsChangedString));
        }

        /// <summary>
        /// Whitespace-only text maps to an empty sequence. Otherwise the text is split on commas
        /// and each piece parsed as an int, so "3, 7" yields parts 3 and 7, since int.Parse allows
        /// surrounding spaces. Parsing is deferred, so a FormatException surfaces only when the
        /// result is enumerated.
        /// </summary>
        private static IEnumerable<XmlPartId> ParseCommaSeparatedList(string changedParts)
        {
            changedParts = changedParts.Trim();
            if (string.IsNullOrWhiteSpace(changedParts))
            {
                return Enumerable.Empty<XmlPartId>();
            }

            var strings = changedParts.Split(',');
            return strings.Select(i => (XmlPartId)int.Parse(i));
        }
    }

    /// <summary>
    /// Plain holder for the three ident collections, all starting empty. The setters let the
    /// container's forwarding properties replace them.
    /// </summary>
    internal class UndoIdentCoreObjectChanges
    {
        public IList<ICoreObject> CreatedIdents { get; set; }

        public IList<ICoreObject> DeletedIdents { get; set; }

        public IDictionary<ICoreObject, IdentCoreObjectChanges> ChangedIdents { get; set; }

        public UndoIdentCoreObjectChanges()
        {
            this.CreatedIdents = new List<ICoreObject>();
            this.DeletedIdents = new List<ICoreObject>();
            this.ChangedIdents = new Dictionary<ICoreObject, IdentCoreObjectChanges>();
        }
    }
}
