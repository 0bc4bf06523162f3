/*
 * Builds one FlgNet element. The Add methods create child writers for labels, parts, references
 * and wires, keep them in lists and return them for the caller to fill. WriteXml later writes them
 * all in list order. Net attributes are gathered in a NetDataV11 and written first, followed by
 * Labels, then Parts (plain, call and instruction parts, then references), then Wires. Each child
 * is written through its IWriteXmlV11 implementation, so the writer class chosen in the Add method
 * decides which element is produced.
 */
using System.Collections.Generic;

using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlStrings;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V11.Dependency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V11
{
    internal class NetXmlWriterV11 : SerializerBaseV11, IExchangeNetV11, IWriteXmlV11
    {
        private readonly NetDataV11 m_NetData = new NetDataV11();

        private IList<IExchangeReferenceV11> m_Labels = new List<IExchangeReferenceV11>();

        private IList<IExchangePartV11> m_Parts = new List<IExchangePartV11>();
        private IList<IExchangeReferenceV11> m_References = new List<IExchangeReferenceV11>();
        private IList<IExchangeWireV11> m_Wires = new List<IExchangeWireV11>();

        public NetXmlWriterV11(IDependencyV11 dependency) : base(dependency) { }

        private bool WriteXml()
        {
            var isOk = true;

            XmlWriter.WriteStartElement("FlgNet");

            // Unlike the part writers, each step here runs only while the earlier steps succeeded.
            // After a failure the remaining sections are skipped, but FlgNet is still closed.
            if (isOk && !WriteXmlAttributes())
                isOk = false;

            if (isOk && !WriteLabels())
                isOk = false;

            if (isOk && !WriteParts())
                isOk = false;

            if (isOk && !WriteWires())
                isOk = false;

            XmlWriter.WriteEndElement();

            return isOk;
        }

        private bool WriteWires()
        {
            var isOk = true;
            XmlWriter.WriteStartElement("Wires");
            // Wires is always emitted, as an empty element when there are no wires.
            if (m_Wires.Count > 0)
            {
                foreach (var wire in m_Wires)
                {
                    isOk &= ((IWriteXmlV11)wire).WriteXml();
                }
            }
            XmlWriter.WriteEndElement();
            return isOk;
        }

        private bool WriteLabels()
        {
            var isOk = true;
            // With no labels, the Labels element is left out altogether.
            if (m_Labels.Count > 0)
            {
                XmlWriter.WriteStartElement("Labels");
                foreach (var label in m_Labels)
                {
                    isOk &= ((IWriteXmlV11)label).WriteXml();
                }
                XmlWriter.WriteEndElement();
            }
            return isOk;
        }

        private bool WriteParts()
        {
            var isOk = true;

            XmlWriter.WriteStartElement("Parts");
            
            // References are written inside Parts after every part, and only when at least one
            // part exists. A net with references but no parts gets an empty Parts element.
            if (m_Parts.Count > 0)
            {
                foreach (var part in m_Parts)
                {
                    isOk &= ((IWriteXmlV11)part).WriteXml();
                }

                foreach (var reference in m_References)
                {
                    isOk &= ((IWriteXmlV11)reference).WriteXml();
                }
            }
            XmlWriter.WriteEndElement();

            return isOk;
        }

        private bool WriteXmlAttributes()
        {
            var isOk = true;

            // The consistency check runs before any attribute of FlgNet is written.
            m_NetData.CheckConsistency();

            // A null or empty name leaves the attribute out.
            if (!string.IsNullOrEmpty(m_NetData.Name))
            {
                XmlWriter.WriteAttributeString("Name", m_NetData.Name);
            }

            XmlWriter.WriteAttributeString("Version", XmlStringsV11.Values.Version_V11.ToString());
            // Lang and Routed are read through .Value without a null check, so AddLang and
            // AddRouted must be called first. Routed true is written as "true".
            XmlWriter.WriteAttributeString("Lang", m_NetData.Language.Value.ToString());
            XmlWriter.WriteAttributeString("Routed", m_NetData.Routed.Value.ToString().ToLowerInvariant());
            // RefId and UId are optional and are left out if they were never set.
            if (m_NetData.RefId != null)
            {
                XmlWriter.WriteAttributeString("RefId", m_NetData.RefId.Value.ToString());
            }
            if (m_NetData.UId != null)
            {
                XmlWriter.WriteAttributeString("UId", m_NetData.UId.Value.ToString());
            }

            return isOk;
        }

        bool IWriteXmlV11.WriteXml() { return WriteXml(); }

        public bool AddName(string name)
        {
            var isOk = true;
            m_NetData.Name = name;
            return isOk;
        }

        public bool AddLang(Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage language)
        {
            var isOk = true;
            m_NetData.Language = language;
            return isOk;
        }

        public bool AddRouted(bool routed)
        {
            var isOk = true;
            m_NetData.Routed = routed;
            return isOk;
        }

        public bool AddRefId(int refId)
        {
            var isOk = true;
            m_NetData.RefId = refId;
            return isOk;
        }

        public bool AddUId(int uId)
        {
            var isOk = true;
            m_NetData.UId = uId;
            return isOk;
        }

        public IExchangeReferenceV11 AddLabel()
        {
            var exchangeReference = new ReferenceXmlWriterV11(Dependency);
            m_Labels.Add(exchangeReference);
            return exchangeReference;
        }

        public IExchangePartV11 AddPart()
        {
            // Plain, call and instruction parts share one list, so they are written in the order
            // they were added.
            var exchangePart = new PartXmlWriterV11(Dependency);
            m_Parts.Add(exchangePart);
            return exchangePart;
        }

        public IExchangeCallPartV11 AddCallPart()
        {
            var exchangePart = new CallPartXmlWriterV11(Dependency);
            m_Parts.Add(exchangePart);
            return exchangePart;
        }

        public IExchangeInstructionPartV11 AddInstructionPart()
        {
            var exchangePart = new InstructionPartXmlWriterV11(Dependency);
            m_Parts.Add(exchangePart);
            return exchangePart;
        }


        public IExchangeReferenceV11 AddReference()
        {
            // References go to their own list, separate from labels, even though both use
            // ReferenceXmlWriterV11.
            var exchangeReference = new ReferenceXmlWriterV11(Dependency);
            m_References.Add(exchangeReference);
            return exchangeReference;
        }

        public IExchangeWireV11 AddWire()
        {
            // Each wire writer is kept and written later inside Wires, in the order of the calls.
            var exchangeWire = new WireXmlWriterV11(Dependency);
            m_Wires.Add(exchangeWire);

            return exchangeWire;
        }
    }
}
