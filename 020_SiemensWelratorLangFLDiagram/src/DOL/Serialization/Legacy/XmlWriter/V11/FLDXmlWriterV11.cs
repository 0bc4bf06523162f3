/*
 * Hands out the single net writer of a diagram and writes it when Done is called. AddNet throws
 * NetException while a net is pending. Done writes the net through IWriteXmlV11 and then clears
 * it, after which another net can be added.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V11.Dependency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V11
{
    internal class FLDXmlWriterV11 : SerializerBaseV11, IExchangeFLDContentV11
    {
        private IExchangeNetV11 m_NetSerializer;

        public FLDXmlWriterV11(IDependencyV11 dependency) : base(dependency) { }

        public bool Done()
        {
            var isOk = true;
            // If no net was added, Done writes nothing and returns true.
            if (m_NetSerializer != null)
            {
                isOk &= ((IWriteXmlV11)m_NetSerializer).WriteXml();
                m_NetSerializer = null;
            }
            return isOk;
        }

        public IExchangeNetV11 AddNet()
        {
            if (m_NetSerializer != null)
            {
                throw new NetException("Only one net can be added.");
            }

            IExchangeNetV11 netSerializer = new NetXmlWriterV11(Dependency);

            m_NetSerializer = netSerializer;

            return netSerializer;
        }
    }
}
