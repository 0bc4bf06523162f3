/*
 * Wraps a V12 net serializer and buffers the net's own fields and its child objects until a single
 * flush writes everything through. Each Add* call for a child asks the decorated serializer for
 * the child's real serializer at once. It wraps that serializer in an updater sharing this net's
 * dependency and keeps the updater in a list. UpdateAndFlushData then copies the buffered net data
 * and flushes labels, parts, references and wires, in that order. Wires get this net so they can
 * search Parts while they flush.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV12Content.V12.Dependency;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV12Content.V12
{
    internal class NetUpdate : UpdateBase, IExchangeNetV12, IUpdateAndFlushData
    {
        /// <summary>
        /// The wrapped serializer; child serializers come from it at Add time, but the net's own
        /// fields reach it only during the flush.
        /// </summary>
        private IExchangeNetV12 m_NetSerializerToDecorate;
        /// <summary>
        /// Buffered net fields; repeated setter calls overwrite, so the last value wins.
        /// </summary>
        private NetDataV12 m_NetData = new NetDataV12();
        private IList<ReferenceUpdate> m_Labels = new List<ReferenceUpdate>();
        private IList<ReferenceUpdate> m_References = new List<ReferenceUpdate>();
        /// <summary>
        /// Holds plain, call and instruction parts in creation order; WireUpdate searches this list
        /// by UId for the instruction a wire connects to.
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

        public IList<PartUpdate> Parts
        {
            get
            {
                return m_Parts;
            }
        }

        /// <summary>
        /// Like the other scalar setters, this only stores the value and always returns true;
        /// nothing is written until the flush.
        /// </summary>
        public bool AddName(string name)
        {
            bool retValue = true;

            m_NetData.Name = name;

            return retValue;
        }

        public bool AddLang(ProgrammingLanguage language)
        {
            bool retValue = true;

            m_NetData.Language = language;

            return retValue;
        }

        public bool AddRouted(bool routed)
        {
            bool retValue = true;

            m_NetData.Routed = routed;

            return retValue;
        }

        public bool AddRefId(int refId)
        {
            bool retValue = true;

            m_NetData.RefId = refId;

            return retValue;
        }

        public bool AddUId(int uId)
        {
            bool retValue = true;

            m_NetData.UId = uId;

            return retValue;
        }

        public IExchangeReferenceV12 AddLabel()
        {
            // The child serializer is created on the decorated net immediately, so children are
            // created there in call order even though their data is written later.
            ReferenceUpdate retValue = new ReferenceUpdate(m_NetSerializerToDecorate.AddLabel(), this.Dependency);

            m_Labels.Add(retValue);

            return retValue;
        }

        public IExchangePartV12 AddPart()
        {
            PartUpdate retValue = new PartUpdate(m_NetSerializerToDecorate.AddPart(), this.Dependency);

            m_Parts.Add(retValue);

            return retValue;
        }

        public IExchangeCallPartV12 AddCallPart()
        {
            CallPartUpdate retValue = new CallPartUpdate(m_NetSerializerToDecorate.AddCallPart(), this.Dependency);

            m_Parts.Add(retValue);

            return retValue;
        }

        public IExchangeInstructionPartV12 AddInstructionPart()
        {
            InstructionPartUpdate retValue = new InstructionPartUpdate(m_NetSerializerToDecorate.AddInstructionPart(), this.Dependency);

            m_Parts.Add(retValue);

            return retValue;
        }

        public IExchangeReferenceV12 AddReference()
        {
            ReferenceUpdate retValue = new ReferenceUpdate(m_NetSerializerToDecorate.AddReference(), this.Dependency);

            m_References.Add(retValue);

            return retValue;
        }

        public IExchangeWireV12 AddWire()
        {
            // Passing this net lets the wire look up its connected parts through Parts when it
            // flushes.
            WireUpdate retValue = new WireUpdate(m_NetSerializerToDecorate.AddWire(), this.Dependency, this);

            m_Wires.Add(retValue);

            return retValue;
        }

        /// <summary>
        /// Uses &amp;= instead of returning early, so every child is still flushed after one
        /// reports false; the result is true only if all of them succeeded.
        /// </summary>
        bool IUpdateAndFlushData.UpdateAndFlushData()
        {
            bool retValue = true;

            // Consistency is checked on the buffered data before it is copied to the decorated
            // serializer.
            m_NetData.CheckConsistency();
            retValue &= m_NetData.CopyTo(m_NetSerializerToDecorate);

            foreach (ReferenceUpdate label in m_Labels)
            {
                retValue &= ((IUpdateAndFlushData)label).UpdateAndFlushData();
            }

            // Parts are flushed before wires, but the wire's pin rename reads only the Parts list
            // and the UIds stored at Add time, not anything the parts have written.
            foreach (PartUpdate part in m_Parts)
            {
                retValue &= ((IUpdateAndFlushData)part).UpdateAndFlushData();
            }

            foreach (ReferenceUpdate reference in m_References)
            {
                retValue &= ((IUpdateAndFlushData)reference).UpdateAndFlushData();
            }

            foreach (WireUpdate wire in m_Wires)
            {
                retValue &= ((IUpdateAndFlushData)wire).UpdateAndFlushData();
            }

            return retValue;
        }

    }
}
