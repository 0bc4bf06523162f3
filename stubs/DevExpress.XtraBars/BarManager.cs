// Stands in for the DevExpress control library (no registry serves it): the component that owns a form's
// bars and the items their links show.
using System.Collections;
using System.ComponentModel;
using DevExpress.XtraBars.ViewInfo;
namespace DevExpress.XtraBars
{
    public class BarManager : Component
    {
        private readonly ArrayList items = new ArrayList();
        private readonly ArrayList bars = new ArrayList();

        public BarManager()
        {
        }

        public BarManager(IContainer container)
        {
            container.Add(this);
        }

        // Every item of the manager, in the order it was added.
        public ArrayList Items
        {
            get { return items; }
        }

        public ArrayList Bars
        {
            get { return bars; }
        }

        public virtual System.Windows.Forms.Control Form { get; set; }

        public object DockManager { get; set; }

        // Writes the manager's bars and the captions of their links as XML.
        public virtual void SaveLayoutToXml(string xmlFile)
        {
            using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(xmlFile, new System.Xml.XmlWriterSettings { Indent = true }))
            {
                writer.WriteStartElement("Bars");
                foreach (Bar bar in bars)
                {
                    writer.WriteStartElement("Bar");
                    writer.WriteAttributeString("Name", bar.BarName ?? "");
                    writer.WriteAttributeString("Visible", bar.Visible.ToString());
                    foreach (BarItemLink link in bar.ItemLinks)
                    {
                        writer.WriteElementString("Link", link.Item == null ? "" : link.Item.Caption);
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
    }
}
