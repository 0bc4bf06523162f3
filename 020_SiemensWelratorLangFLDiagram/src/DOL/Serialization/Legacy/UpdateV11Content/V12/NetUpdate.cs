/*
 * Wraps a net writer. Scalar net values are buffered in NetDataV12. Each label, part, reference
 * and wire request creates the child writer on the wrapped writer at once, wraps it in a matching
 * update decorator and keeps the wrapper in a list of its kind. UpdateAndFlushData copies the net
 * values first and then flushes labels, parts, references and wires in that order. Every child is
 * flushed even after a failure, because the results are combined with non-short-circuit &=.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV11Content.V12.Dependency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV11Content.V12
{
    internal class NetUpdate : UpdateBase, IExchangeNetV12, IUpdateAndFlushData
    {
        /// <summary>
        /// Creates every child writer and receives the net values at flush time.
        /// </summary>
        private IExchangeNetV12 m_NetSerializerToDecorate = null;
        /// <summary>
        /// Holds name, language, routed flag, ref id and UId until the flush.
        /// </summary>
        private NetDataV12 m_NetData = new NetDataV12();

        /// <summary>
        /// Kept so that each wrapper's buffered content is flushed after the net values have been
        /// copied.
        /// </summary>
        private IList<ReferenceUpdate> m_Labels = new List<ReferenceUpdate>();
        private IList<ReferenceUpdate> m_References = new List<ReferenceUpdate>();
        /// <summary>
        /// Holds plain, call and instruction parts together; each is flushed through its own
        /// interface implementation.
        /// </summary>
        private IList<PartUpdate> m_Parts = new List<PartUpdate>();
        private IList<WireUpdate> m_Wires = new List<WireUpdate>();

        public NetUpdate(IExchangeNetV12 netSerializerToDecorate, IDependency writerDependency)
            : base(writerDependency)
        {
            if (netSerializerToDecorate == null)
            {
                throw new ArgumentNullException("netSerializerToDecorate");
            }
            m_NetSerializerToDecorate = netSerializerToDecorate;
        }

        public bool AddName(string name)
        {
            bool bRetVal = true;
            m_NetData.Name = name;
            return bRetVal;
        }

        public bool AddLang(ProgrammingLanguage language)
        {
            bool bRetVal = true;
            m_NetData.Language = language;
            return bRetVal;
        }

        public bool AddRouted(bool routed)
        {
            bool bRetVal = true;
            m_NetData.Routed = routed;
            return bRetVal;
        }

        public bool AddRefId(int refId)
        {
            bool bRetVal = true;
            m_NetData.RefId = refId;
            return bRetVal;
        }

        public bool AddUId(int uId)
        {
            bool bRetVal = true;
            m_NetData.UId = uId;
            return bRetVal;
        }

        public IExchangeReferenceV12 AddLabel()
        {
            ReferenceUpdate retVal = new ReferenceUpdate(m_NetSerializerToDecorate.AddLabel(), Dependency);
            m_Labels.Add(retVal);
            return retVal;
        }

        public IExchangePartV12 AddPart()
        {
            // The child writer is created now in call order, while its content is written only
            // during UpdateAndFlushData.
            PartUpdate retVal = new PartUpdate(m_NetSerializerToDecorate.AddPart(), Dependency);
            m_Parts.Add(retVal);
            return retVal;
        }

        public IExchangeCallPartV12 AddCallPart()
        {
            CallPartUpdate retVal = new CallPartUpdate(m_NetSerializerToDecorate.AddCallPart(), Dependency);
            m_Parts.Add(retVal);
            return retVal;
        }

        public IExchangeInstructionPartV12 AddInstructionPart()
        {
            InstructionPartUpdate retVal = new InstructionPartUpdate(m_NetSerializerToDecorate.AddInstructionPart(), Dependency);
            m_Parts.Add(retVal);
            return retVal;
        }

        public IExchangeReferenceV12 AddReference()
        {
            ReferenceUpdate retVal = new ReferenceUpdate(m_NetSerializerToDecorate.AddReference(), Dependency);
            m_References.Add(retVal);
            return retVal;

        }

        public IExchangeWireV12 AddWire()
        {
            WireUpdate retVal = new WireUpdate(m_NetSerializerToDecorate.AddWire(), Dependency);
            m_Wires.Add(retVal);

            return retVal;
        }

        bool IUpdateAndFlushData.UpdateAndFlushData()
        {
            bool ret = true;

            // check NetData members
            m_NetData.CheckConsistency();

            // flush NetData members
            ret &= m_NetData.CopyTo(m_NetSerializerToDecorate);

            //flush labels
            foreach (ReferenceUpdate label in m_Labels)
            {
                ret &= ((IUpdateAndFlushData)label).UpdateAndFlushData();
            }            

            //flush parts
            foreach (PartUpdate instPart in m_Parts)
            {
                // The interface cast picks the derived class's re-implemented method, so call and
                // instruction parts run their own updates.
                ret &= ((IUpdateAndFlushData)instPart).UpdateAndFlushData();
            }

            //flush references
            foreach (ReferenceUpdate reference in m_References)
            {
                ret &= ((IUpdateAndFlushData)reference).UpdateAndFlushData();
            }

            //flush wires
            foreach (WireUpdate wire in m_Wires)
            {
                ret &= ((IUpdateAndFlushData)wire).UpdateAndFlushData();
            }



            return ret;
        }
    }
}
