/*
 * Builds one FlgNet XML element out of labels, parts, references and wires registered through the
 * IExchangeNetV12 methods. Each child Add method creates a writer that shares this net's
 * Dependency, appends it to a list and returns it for the caller to fill. The scalar Add methods
 * only set fields of a NetDataV12 container. When IWriteXmlV12.WriteXml runs, it writes the
 * attributes first, then Labels, then Parts with the parts followed by the references, then Wires.
 * Each child is written in the order it was added, so children must be completely filled before
 * the net is written.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V12
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlStrings;
    using System.Collections.Generic;

    #region Internal Types

    internal class NetXmlWriterV12 : SerializerBaseV12, IExchangeNetV12, IWriteXmlV12
    {
        #region Data

        private NetDataV12 m_NetData = new NetDataV12();

        private IList<IExchangeReferenceV12> m_Labels = new List<IExchangeReferenceV12>();

        /// <summary>
        /// Holds plain, call and instruction parts alike; all are written as siblings in one Parts
        /// element.
        /// </summary>
        private IList<IExchangePartV12> m_Parts =
            new List<IExchangePartV12>();

        private IList<IExchangeReferenceV12> m_References = new List<IExchangeReferenceV12>();

        private IList<IExchangeWireV12> m_Wires = new List<IExchangeWireV12>();

        #endregion

        #region Constructor

        public NetXmlWriterV12(XmlWriter.V12.Dependency.IDependencyV12 dependency)
            : base(dependency)
        {
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Uses result &amp;&amp; before each section, so after the first failing section the later
        /// ones are skipped. For example, a failing WriteLabels leaves out Parts and Wires, while
        /// the FlgNet element is still closed.
        /// </summary>
        private bool WriteXml()
        {
            bool result = true;
            XmlWriter.WriteStartElement("FlgNet");

            if (result && !WriteXmlAttributes())
            {
                result = false;
            }
            if (result && !WriteLabels())
            {
                result = false;
            }

            if (result && !WriteParts())
            {
                result = false;
            }

            if (result && !WriteWires())
            {
                result = false;
            }

            XmlWriter.WriteEndElement();
            return result;
        }

        private bool WriteWires()
        {
            bool result = true;

            // The Wires element is written even when no wire was added.
            XmlWriter.WriteStartElement("Wires");

            if (m_Wires.Count > 0)
            {
                foreach (var wireToWrite in m_Wires)
                {
                    result &= ((IWriteXmlV12)wireToWrite).WriteXml();
                }
            }

            XmlWriter.WriteEndElement();

            return result;
        }

        private bool WriteLabels()
        {
            bool result = true;
            // By contrast with Parts and Wires, the Labels element is left out entirely when no
            // label was added.
            if (m_Labels.Count > 0)
            {
                XmlWriter.WriteStartElement("Labels");

                foreach (var labelToWrite in m_Labels)
                {
                    result &= ((IWriteXmlV12)labelToWrite).WriteXml();
                }

                XmlWriter.WriteEndElement();
            }

            return result;
        }

        private bool WriteParts()
        {
            bool result = true;

            // The Parts element is always written.
            XmlWriter.WriteStartElement("Parts");

            if (m_Parts.Count > 0)
            {
                foreach (var partToWrite in m_Parts)
                {
                    result &= ((IWriteXmlV12)partToWrite).WriteXml();
                }

                // References are written after all parts, inside the same Parts element.
                foreach (var referenceToWrite in m_References)
                {
                    result &= ((IWriteXmlV12)referenceToWrite).WriteXml();
                }
            }

            XmlWriter.WriteEndElement();

            return result;
        }

        private bool WriteXmlAttributes()
        {
            bool result = true;

            // Runs the container's consistency check before any attribute value is read.
            m_NetData.CheckConsistency();

            if (!string.IsNullOrEmpty(m_NetData.Name))
            {
                XmlWriter.WriteAttributeString("Name", m_NetData.Name);
            }

            // Version comes from the V12 constant rather than from caller data, so every net this
            // writer emits carries the same version.
            XmlWriter.WriteAttributeString("Version", XmlStringsV12.Values.Version_V12.ToString());
            // Language and Routed are read through Value, so AddLang and AddRouted must be called
            // before writing; Routed is lowercased to true or false.
            XmlWriter.WriteAttributeString("Lang", m_NetData.Language.Value.ToString());

            XmlWriter.WriteAttributeString("Routed", m_NetData.Routed.Value.ToString().ToLowerInvariant());

            // RefId and UId are optional; without AddRefId or AddUId these attributes are left
            // out.
            if (m_NetData.RefId.HasValue)
            {
                XmlWriter.WriteAttributeString("RefId", m_NetData.RefId.Value.ToString());
            }

            if (m_NetData.UId.HasValue)
            {
                XmlWriter.WriteAttributeString("UId", m_NetData.UId.Value.ToString());
            }

            return result;
        }

        #endregion

        #region IWriteXmlV12 Members

        bool IWriteXmlV12.WriteXml()
        {
            return WriteXml();
        }

        #endregion

        #region IExchangeNetV12 Members

        public bool AddName(string name)
        {
            bool result = true;
            m_NetData.Name = name;

            return result;
        }

        public bool AddLang(Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage language)
        {
            bool result = true;
            m_NetData.Language = language;

            return result;
        }

        public bool AddRouted(bool routed)
        {
            bool result = true;
            m_NetData.Routed = routed;

            return result;
        }

        public bool AddRefId(int refId)
        {
            bool result = true;
            m_NetData.RefId = refId;

            return result;
        }

        public bool AddUId(int uId)
        {
            bool result = true;
            m_NetData.UId = uId;

            return result;
        }

        public IExchangeReferenceV12 AddLabel()
        {
            IExchangeReferenceV12 label = new ReferenceXmlWriterV12(Dependency);
            m_Labels.Add(label);

            return label;
        }

        /// <summary>
        /// AddPart, AddCallPart and AddInstructionPart all append to the same list, so their
        /// relative call order is the order of the parts in the output.
        /// </summary>
        public IExchangePartV12 AddPart()
        {
            IExchangePartV12 part = new PartXmlWriterV12(Dependency);
            m_Parts.Add(part);

            return part;
        }

        public IExchangeCallPartV12 AddCallPart()
        {
            IExchangeCallPartV12 part = new CallPartXmlWriterV12(Dependency);
            m_Parts.Add(part);

            return part;
        }

        public IExchangeInstructionPartV12 AddInstructionPart()
        {
            IExchangeInstructionPartV12 part = new InstructionPartXmlWriterV12(Dependency);
            m_Parts.Add(part);

            return part;
        }

        public IExchangeReferenceV12 AddReference()
        {
            // References go to a separate list, so they are emitted after every part, regardless
            // of when they were added.
            IExchangeReferenceV12 reference = new ReferenceXmlWriterV12(Dependency);
            m_References.Add(reference);

            return reference;
        }

        public IExchangeWireV12 AddWire()
        {
            // Wires are written in the order they were added, inside the Wires element.
            IExchangeWireV12 wire = new WireXmlWriterV12(Dependency);
            m_Wires.Add(wire);

            return wire;
        }

        #endregion
    }

    #endregion
}
