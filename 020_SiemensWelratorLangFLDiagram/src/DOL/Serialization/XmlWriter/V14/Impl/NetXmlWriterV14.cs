/*
 * Gathers one network's settings and its labels, parts, references and wires, then writes them all
 * as a single FlgNet element when the content writer's Done calls WriteXml. The Add methods only
 * create child writers that share this writer's dependency and keep them in lists in call order.
 * Nothing is written before WriteXml. WriteXml writes the attributes, an optional
 * AbsoluteReference holding the name, and then the Labels, Parts and Wires sections in that order.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XMLUtils;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlStrings;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlWriter.V14.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlWriter.V14.Impl;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlWriter.V14.Impl
{
    internal class NetXmlWriterV14 : SerializerBaseV14, IExchangeNetV14, IWriteXmlV14
    {
        /// <summary>
        /// Holds the scalar net settings set by the Add methods; it is checked and read only in
        /// WriteXmlAttributes.
        /// </summary>
        private NetDataV14 m_NetData = new NetDataV14();
        private IList<IExchangeReferenceV14> m_Labels = new System.Collections.Generic.List<IExchangeReferenceV14>();
        /// <summary>
        /// Plain, call and instruction part writers share this list, so their output keeps the
        /// order in which they were added.
        /// </summary>
        private IList<IExchangePartV14> m_Parts = new System.Collections.Generic.List<IExchangePartV14>();
        private IList<IExchangeReferenceV14> m_References = new System.Collections.Generic.List<IExchangeReferenceV14>();
        private IList<IExchangeWireV14> m_Wires = new System.Collections.Generic.List<IExchangeWireV14>();

        public NetXmlWriterV14(IDependencyWriterV14 dependency)
            : base(dependency)
        { }

        private bool WriteXml()
        {
            bool retVal = true;

            this.XmlWriter.WriteStartElement("FlgNet", "http://www.siemens.com/automation/2015/FunctionLadderDiagram");
            // Each step runs only while retVal is still true, so after a failure the later
            // sections are skipped. WriteEndElement still runs, so FlgNet is always closed.
            if (retVal && !WriteXmlAttributes())
            {
                retVal = false;
            }

            if (retVal && !WriteAbsoluteReferenceNode())
            {
                retVal = false;
            }
            if (retVal && !WriteLabels())
            {
                retVal = false;
            }
            if (retVal && !WriteParts())
            {
                retVal = false;
            }
            if (retVal && !WriteWires())
            {
                retVal = false;
            }

            this.XmlWriter.WriteEndElement();
            return retVal;
        }

        private bool WriteAbsoluteReferenceNode()
        {
            // A name made only of white space, such as "  ", writes no AbsoluteReference element.
            if (!string.IsNullOrWhiteSpace(m_NetData.Name))
            {
                this.XmlWriter.WriteStartElement("AbsoluteReference");

                if (!string.IsNullOrEmpty(m_NetData.Name))
                {
                    this.XmlWriter.WriteAttributeString("Name", m_NetData.Name);
                }

                this.XmlWriter.WriteEndElement();
            }
            // This step cannot fail, since it returns true in every case.
            return true;
        }

        private bool WriteWires()
        {
            bool retVal = true;

            // The Wires element is written even when the list is empty.
            this.XmlWriter.WriteStartElement("Wires");

            if (m_Wires.Count > 0)
            {
                foreach(var wire in m_Wires)
                {
                    retVal &= ((IWriteXmlV14)wire).WriteXml();
                }
            }

            this.XmlWriter.WriteEndElement();
            return retVal;
        }

        private bool WriteLabels()
        {
            bool retVal = true;

            // Unlike Wires and Parts, the Labels element is left out entirely when no label was
            // added.
            if (m_Labels.Count > 0)
            {
                this.XmlWriter.WriteStartElement("Labels");

                foreach (var label in m_Labels)
                {
                    retVal &= ((IWriteXmlV14)label).WriteXml();
                }

                this.XmlWriter.WriteEndElement();
            }
            return retVal;
        }

        private bool WriteParts()
        {
            bool retVal = true;

            // The Parts element is always written. References are written inside it after all
            // parts, but only when at least one part exists, so references in a net without parts
            // produce no output.
            this.XmlWriter.WriteStartElement("Parts");

            if (m_Parts.Count > 0)
            {
                foreach(var part in m_Parts)
                {
                    retVal &= ((IWriteXmlV14)part).WriteXml();
                }

                foreach (var reference in m_References)
                {
                    retVal &= ((IWriteXmlV14)reference).WriteXml();
                }
            }

            this.XmlWriter.WriteEndElement();
            return retVal;
        }

        private bool WriteXmlAttributes()
        {
            bool retVal = true;

            // Runs before any attribute is written, and before Language and Routed are read.
            m_NetData.CheckConsistency();

            this.XmlWriter.WriteAttributeString("xmlns", "http://www.siemens.com/automation/2015/FunctionLadderDiagram");
            this.XmlWriter.WriteAttributeString("Version", XmlStringsV14.Values.Version_V14.ToString());
            // Language and Routed are read with .Value, so both are expected to be set by the time
            // WriteXml runs.
            this.XmlWriter.WriteAttributeString("Lang", m_NetData.Language.Value.ToString());

            // Routed is written only when true, as "true"; false leaves the attribute out.
            if (m_NetData.Routed.Value)
            {
                this.XmlWriter.WriteAttributeString("Routed", m_NetData.Routed.Value.ToString().ToLowerInvariant());
            }

            // RefId and UId are left out when unset or zero. For example, AddRefId(0) writes
            // nothing, while AddRefId(5) writes RefId="5".
            if (m_NetData.RefId.HasValue && m_NetData.RefId.Value != 0)
            {
                this.XmlWriter.WriteAttributeString("RefId", m_NetData.RefId.Value.ToString());
            }

            if (m_NetData.UId.HasValue && m_NetData.UId.Value != 0)
            {
                this.XmlWriter.WriteAttributeString("UId", m_NetData.UId.Value.ToString());
            }

            return retVal;
        }

        bool IWriteXmlV14.WriteXml()
        {
            return WriteXml();
        }

        public bool AddName(string name)
        {
            bool retVal = true;
            m_NetData.Name = name;
            return retVal;
        }

        public bool AddLang(ProgrammingLanguage language)
        {
            bool retVal = true;
            m_NetData.Language = language;
            return retVal;
        }

        public bool AddRouted(bool routed)
        {
            bool retVal = true;
            m_NetData.Routed = routed;
            return retVal;
        }

        public bool AddRefId(int refId)
        {
            bool retVal = true;
            m_NetData.RefId = refId;
            return retVal;
        }

        public bool AddUId(int uId)
        {
            bool retVal = true;
            m_NetData.UId = uId;
            return retVal;
        }

        public IExchangeReferenceV14 AddLabel()
        {
            // Labels and references use the same writer type but go into different lists. Labels
            // end up under Labels, and references end up under Parts after the parts.
            IExchangeReferenceV14 ret = new ReferenceXmlWriterV14(Dependency);
            m_Labels.Add(ret);
            return ret;
        }

        public IExchangePartV14 AddPart()
        {
            // A plain part writer with no call or instruction data goes into the same list as the
            // other parts.
            IExchangePartV14 ret = new PartXmlWriterV14(Dependency);
            m_Parts.Add(ret);
            return ret;
        }

        public IExchangeCallPartV14 AddCallPart()
        {
            IExchangeCallPartV14 ret = new CallPartXmlWriterV14(Dependency);
            m_Parts.Add(ret);
            return ret;
        }

        public IExchangeInstructionPartV14 AddInstructionPart()
        {
            IExchangeInstructionPartV14 ret = new InstructionPartXmlWriterV14(Dependency);
            m_Parts.Add(ret);
            return ret;
        }

        public IExchangeReferenceV14 AddReference()
        {
            IExchangeReferenceV14 ret = new ReferenceXmlWriterV14(Dependency);
            m_References.Add(ret);
            return ret;
        }


        public IExchangeWireV14 AddWire()
        {
            // Wires are written in the order they were added, inside the Wires element.
            IExchangeWireV14 ret = new WireXmlWriterV14(Dependency);
            m_Wires.Add(ret);
            return ret;
        }
    }
}
