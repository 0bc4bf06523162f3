/*
 * Writes the content of a V14 function diagram, one net at a time. Create wraps the writer in a
 * check that compares the symbols against their text form, and returns that wrapper as the only
 * way in. AddNet hands out a net writer, and the caller fills it through that interface. Done then
 * writes the net's XML and releases it, so nothing reaches the output until Done runs.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XMLUtils;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlStrings;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlWriter.V14.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlWriter.V14.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SwitchBox.CompareSymbolToText.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlWriter.V14
{
    internal class FLDXmlWriterV14 : SerializerBaseV14, IExchangeFLDContentV14
    {
        /// <summary>
        /// Holds the one pending net writer; null means no net was added yet or Done has already
        /// written it.
        /// </summary>
        private IExchangeNetV14 m_NetSerializer = null;

        private FLDXmlWriterV14(IDependencyWriterV14 dependency) : base(dependency)
        {}

        public static IExchangeFLDContentV14 Create(IDependencyWriterV14 dependency)
        {
            // The constructor is private, so every caller gets the wrapped instance and never the
            // bare writer.
            IExchangeFLDContentV14 retValue = (IExchangeFLDContentV14)new FLDXmlWriterV14(dependency);
            // decorate with a comparison of the symbols against the text form
            retValue = (IExchangeFLDContentV14)new FLDCompareSymbolToTextV14(dependency.ErrorFeedback, retValue);

            return retValue;
        }

        public bool Done()
        {
            // With no pending net, Done writes nothing and reports true.
            bool retVal = true;

            if (m_NetSerializer != null)
            {
                retVal &= ((IWriteXmlV14)m_NetSerializer).WriteXml();
                // Clearing the field lets AddNet accept the next net, and keeps a second Done from
                // writing the same net twice.
                m_NetSerializer = null;
            }

            return retVal;
        }

        public IExchangeNetV14 AddNet()
        {
            if(m_NetSerializer != null)
            {
                // A second AddNet before Done throws instead of silently replacing the pending
                // net.
                throw new NetException("Only one net can be added.");
            }

            var serializer = new NetXmlWriterV14(this.Dependency);
            m_NetSerializer = serializer;
            return serializer;
        }
    }
}
