/*
 * Serializes the FLD content of a block, which holds at most one pending net at a time. AddNet
 * creates a NetXmlWriterV12 for the caller to fill. Done writes that net and clears it. A second
 * AddNet therefore throws NetException until Done has been called.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V12
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;

    #region Internal Types

    /// <summary>
    /// Defines some internal methods for serialization of an FLD block to a PLUS Xml document.
    /// </summary>
    internal class FLDXmlWriterV12 : SerializerBaseV12, IExchangeFLDContentV12
    {
        #region Constructor

        public FLDXmlWriterV12(XmlWriter.V12.Dependency.IDependencyV12 dependency)
            : base(dependency)
        {
        }

        #endregion

        /// <summary>
        /// Returns true when no net is pending, because there is nothing to write.
        /// </summary>
        public bool Done()
        {
            var result = true;

            if (m_NetSerializer != null)
            {
                result &= ((IWriteXmlV12)m_NetSerializer).WriteXml();
                // Clearing the field is what allows the next AddNet call to succeed.
                m_NetSerializer = null;
            }

            return result;
        }

        /// <summary>
        /// Pending net; non-null only between AddNet and Done.
        /// </summary>
        private IExchangeNetV12 m_NetSerializer;

        public IExchangeNetV12 AddNet()
        {
            if(m_NetSerializer != null)
            {
                throw new NetException("Only one net can be added.");
            }

            IExchangeNetV12 netSerializer = new NetXmlWriterV12(Dependency);
            m_NetSerializer = netSerializer;
            return netSerializer;
        }
    }

    #endregion
}
