/*
 * Wraps a call-part writer so that the values it receives are held back and written out in one
 * step. The call type, block-interface ref id, display name and the negated or invisible parameter
 * pins are stored in local data containers. The callee and instance reference requests go straight
 * to the wrapped writer, and each returned writer is wrapped in a ReferenceUpdate that is kept in
 * the call data. UpdateAndFlushData then applies the inherited view-info update, checks both
 * containers, flushes the kept references and copies part data and call data to the wrapped
 * writer.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.RepairCallBoxUsage;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.TemplateVariable;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV11Content.V12.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV11Content.V12
{
    internal class CallPartUpdate : PartUpdate, IExchangeCallPartV12, IUpdateAndFlushData
    {
        /// <summary>
        /// Receives all buffered data at flush time and supplies the reference writers that the
        /// ReferenceUpdate wrappers decorate.
        /// </summary>
        private IExchangeCallPartV12 m_CallPartSerializerToDecorate = null;
        /// <summary>
        /// Holds the call-specific values until UpdateAndFlushData; the common part values live in
        /// the inherited PartData.
        /// </summary>
        private CallPartDataV12 m_CallPartData = new CallPartDataV12();


        public CallPartUpdate(IExchangeCallPartV12 callPartSerializerToDecorate, IDependency writerDependency)
            : base(callPartSerializerToDecorate, writerDependency)
        {
            if (callPartSerializerToDecorate == null)
            {
                throw new ArgumentNullException("callPartSerializerToDecorate");
            }
            m_CallPartSerializerToDecorate = callPartSerializerToDecorate;
        }

        public bool AddCallType(CallBoxUsage callBoxUsage)
        {
            bool bRetVal = true;
            // Only stored here; nothing reaches the wrapped writer before UpdateAndFlushData.
            m_CallPartData.CallBoxUsage = callBoxUsage;
            return bRetVal;
        }

        public bool AddBlockInterfaceInfoIdentRefId(int refId)
        {
            bool bRetVal = true;
            m_CallPartData.BlockInterfaceInfoIdentRefId = refId;
            return bRetVal;
        }

        public IExchangeReferenceV12 AddCalleeReference()
        {
            // The wrapped writer's reference writer is created at once, while its content is
            // flushed later; a second call replaces the stored wrapper, so only the latest one is
            // flushed here.
            return m_CallPartData.CodeBlockReference = new ReferenceUpdate(m_CallPartSerializerToDecorate.AddCalleeReference(), Dependency);
        }

        public IExchangeReferenceV12 AddInstanceReference()
        {
            return m_CallPartData.DataBlockReference = new ReferenceUpdate(m_CallPartSerializerToDecorate.AddInstanceReference(), Dependency);
        }

        public bool AddNegationForParameterConnection(string pinName)
        {
            bool bRetVal = true;
            // Parameter-pin negations use a different element type from the base
            // AddNegationForConnection but go into the same PartData list, so PartData.CopyTo
            // flushes both kinds together.
            PartData.NegatedConnections.Add(new ConnectionToCallPartParameterDataV12
            {
                ConnectionName = pinName
            });
            return bRetVal;
        }

        public bool AddInvisibleForParameterConnection(string pinName)
        {
            bool bRetVal = true;
            PartData.InvisibleConnections.Add(new ConnectionToCallPartParameterDataV12
            {
                ConnectionName = pinName
            });
            return bRetVal;
        }

        public bool AddDisplayName(string displayString)
        {
            bool bRetVal = true;
            m_CallPartData.DisplayName = displayString;
            return bRetVal;
        }

        /// <summary>
        /// Re-implements the interface that PartUpdate already implements, so casting a
        /// CallPartUpdate held as PartUpdate to IUpdateAndFlushData runs this method and not the
        /// base one. Each step is combined with a non-short-circuit &amp;=, so a failing step does
        /// not stop the later ones.
        /// </summary>
        bool IUpdateAndFlushData.UpdateAndFlushData()
        {
            bool ret = true;

            // first base update
            ret &= UpdateV11Content();

            // check PartSerializerV12 members
            PartData.CheckConsistency(false);

            // check CallPartSerializerV12 members
            m_CallPartData.CheckConsistency();

            // check reference
            if (m_CallPartData.CodeBlockReference != null)
            {
                // The reference is flushed before the part and call data are copied to the wrapped
                // writer.
                ret &= ((IUpdateAndFlushData)m_CallPartData.CodeBlockReference).UpdateAndFlushData();
            }
            // check reference
            if (m_CallPartData.DataBlockReference != null)
            {
                ret &= ((IUpdateAndFlushData)m_CallPartData.DataBlockReference).UpdateAndFlushData();
            }

            // flush PartSerializerV12
            ret &= PartData.CopyTo(m_CallPartSerializerToDecorate);

            // flush CallPartSerializerV12
            ret &= m_CallPartData.CopyTo(m_CallPartSerializerToDecorate);

            return ret;
        }
    }
}
