/*
 * Sits at the top of the content writer chain. AddNet wraps the wrapped writer's net writer in a
 * NetUpdate that buffers the net. Done flushes that buffer while an ident manager registration is
 * open, and then calls the wrapped Done. AddNet must come before Done, because Done flushes
 * m_NetSerializer without a null check.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV11Content.V12.Dependency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV11Content.V12
{
    internal class FLDUpdate : UpdateBase, IExchangeFLDContentV12
    {
        private IExchangeFLDContentV12 m_NetVisitorToDecorate = null;
        /// <summary>
        /// Holds only the NetUpdate from the latest AddNet call, and that is the only net Done
        /// flushes.
        /// </summary>
        private IExchangeNetV12 m_NetSerializer = null;

        public FLDUpdate(IExchangeFLDContentV12 netVisitorToDecorate, IDependency writerDependency)
            : base (writerDependency)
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

        public bool Done()
        {
            bool ret = true;
            // The flush runs inside this scope, which the using statement disposes even when the
            // flush throws.
            using (RegisterIdentManager())
            {
                ret &= ((IUpdateAndFlushData)m_NetSerializer).UpdateAndFlushData();

                // call the base
                ret = ret && m_NetVisitorToDecorate.Done();
            }

            return ret;
        }
    }
}
