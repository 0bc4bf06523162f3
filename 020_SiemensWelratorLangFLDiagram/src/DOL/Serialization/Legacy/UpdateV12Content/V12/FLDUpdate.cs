using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV12Content.V12.Dependency;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV12Content.V12
{
    /// <summary>
    /// Root wrapper of the V12 content update. It keeps only the last net that was added.
    /// </summary>
    internal class FLDUpdate : UpdateBase, IExchangeFLDContentV12
    {
        private IExchangeFLDContentV12 m_NetVisitorToDecorate;
        private IExchangeNetV12 m_NetSerializer;

        public FLDUpdate(IExchangeFLDContentV12 netVisitorToDecorate, IDependency writerDependency)
            : base(writerDependency)
        {
            if (netVisitorToDecorate == null)
            {
                throw new ArgumentNullException("netVisitorToDecorate");
            }
            m_NetVisitorToDecorate = netVisitorToDecorate;
        }

        public IExchangeNetV12 AddNet()
        {
            m_NetSerializer = new NetUpdate(m_NetVisitorToDecorate.AddNet(), Dependency);
            return m_NetSerializer;
        }

        /// <summary>
        /// The ident manager stays registered while the net is flushed; the wrapped Done is skipped if
        /// flushing failed.
        /// </summary>
        public bool Done()
        {
            bool ret = true;
            using (RegisterIdentManager())
            {
                ret &= ((IUpdateAndFlushData)m_NetSerializer).UpdateAndFlushData();
                ret = ret && m_NetVisitorToDecorate.Done();
            }
            return ret;
        }
    }
}
