using System;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlReader.V11.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Impl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlReader.V11
{
    /// <summary>
    /// XmlReader for a whole FLD
    /// </summary>
    class FLDXmlReaderV11
    {
        #region Fields
        private IExchangeFLDContentV11 m_NetVisitor;
        private IDependencyV11 m_Dependency;
        #endregion

        #region Constructor
        public FLDXmlReaderV11(
            IExchangeFLDContentV11 netVisitor,
            IDependencyV11 dependency
            )
        {
            if (netVisitor == null)
            {
                throw new ArgumentNullException("netVisitor");
            }
            if (dependency == null)
            {
                throw new ArgumentNullException("dependency");
            }

            m_NetVisitor = netVisitor;
            m_Dependency = dependency;
        }
        #endregion

        #region Properties
        private XmlReaderAccessV14 XmlReaderAccess { get { return m_Dependency.XmlReaderAccess; } }
        #endregion

        #region Public methods
        /// <summary>
        /// Executes the FLDXmlReader
        /// </summary>
        /// <returns>true if reading was successfully,otherwise false</returns>
        public bool Read()
        {
            bool result = false;
            bool wasFLDFoundSuccess = false;
            // A missing reader or one at EOF skips reading and ends in NodeNotFound being logged.
            if (null != XmlReaderAccess && !XmlReaderAccess.EOF)
            {
                // Move to node FLD
                XmlReaderAccess.MoveToContent();
                if (XmlReaderAccess.NodeType == XmlNodeType.Element)
                {
                    // Only a root element named FlgNet, compared without regard to case, counts as
                    // a network; any other root is logged as not found.
                    if (String.Compare(XmlReaderAccess.GetNodeName(), "FlgNet", StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        result = true;
                        wasFLDFoundSuccess = true;

                        NetXmlReaderV11 netXmlReader = new NetXmlReaderV11(m_Dependency, m_NetVisitor.AddNet());
                        result &= netXmlReader.Read();

                        // Now that the xml node was successfully read write all data to all 'export interfaces'
                        result &= result && ((IFlushDataV11)netXmlReader).Flush();

                        // no exceptions occured. Therefor we undertake constistency checks. It is the responsibility of the LegacyReader to check the inner objects before exporting.
                        result &= result && m_NetVisitor.Done();

                    }
                }
            }
            if (!wasFLDFoundSuccess)
            {
                m_Dependency.ErrorFeedback.LogNetError(ErrorKind.NodeNotFound, null);
            }
            return result;
        }
        #endregion
    }

}
