/*
 * Wraps an instruction-part serializer of the V12 format and holds its values until the flush. The
 * Add calls store their values in an InstructionPartDataV12 and do not pass them on.
 * UpdateAndFlushData later checks the collected data, runs the V12 content update, flushes the
 * instance reference, and copies the common and instruction data to the wrapped serializer. In
 * this class only AddInstanceReference reaches the wrapped serializer at once, because the
 * ReferenceUpdate it returns must wrap a reference that the wrapped serializer has created.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV12Content.V12.Dependency;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV12Content.V12
{
    /// <summary>
    /// Part with an instruction identifier and with an instance reference; the wire update reads its
    /// instruction identifier.
    /// </summary>
    internal class InstructionPartUpdate : PartUpdate, IExchangeInstructionPartV12, IUpdateAndFlushData
    {
        /// <summary>
        /// Same object the base class receives, kept here under its instruction-part type for the
        /// calls this class makes.
        /// </summary>
        private IExchangeInstructionPartV12 m_InstructionPartSerializerToDecorate;
        private InstructionPartDataV12 m_InstructionPartData = new InstructionPartDataV12();

        public InstructionPartUpdate(IExchangeInstructionPartV12 instructionPartSerializerToDecorate, IDependency writerDependency)
            : base(instructionPartSerializerToDecorate, writerDependency)
        {
            m_InstructionPartSerializerToDecorate = instructionPartSerializerToDecorate;
        }

        public int? InstructionIdentRefId
        {
            get { return m_InstructionPartData.InstructionIdentRefId; }
        }

        public IExchangeReferenceV12 AddInstanceReference()
        {
            // The assignment both stores the new ReferenceUpdate in the data container and returns
            // it, so a later call replaces the stored one and only the last reference is flushed.
            return m_InstructionPartData.InstanceReference = new ReferenceUpdate(m_InstructionPartSerializerToDecorate.AddInstanceReference(), Dependency);
        }

        /// <summary>
        /// These setters only record the value for the flush and always report success; nothing is
        /// checked until UpdateAndFlushData.
        /// </summary>
        public bool AddInstructionIdentRefId(int refId)
        {
            m_InstructionPartData.InstructionIdentRefId = refId;
            return true;
        }

        public bool AddEn(bool isEnPinDisplayed)
        {
            m_InstructionPartData.IsEnPinDisplayed = isEnPinDisplayed;
            return true;
        }

        public bool AddEno(bool isEnoPinDisplayed)
        {
            m_InstructionPartData.IsEnoPinDisplayed = isEnoPinDisplayed;
            return true;
        }

        public bool AddName(string displayString)
        {
            m_InstructionPartData.Name = displayString;
            return true;
        }

        bool IUpdateAndFlushData.UpdateAndFlushData()
        {
            bool ret = true;
            // Both data containers are checked before anything is copied to the wrapped
            // serializer.
            PartData.CheckConsistency(false);
            m_InstructionPartData.CheckConsistency();
            // Each step is combined with &=, so a failing step still lets the later ones run and
            // only the overall result turns false.
            ret &= UpdateV12Content();
            if (m_InstructionPartData.InstanceReference != null)
            {
                ret &= ((IUpdateAndFlushData)m_InstructionPartData.InstanceReference).UpdateAndFlushData();
            }
            // The common part data is copied before the instruction data, and both come after the
            // instance reference has been flushed.
            ret &= PartData.CopyTo(m_InstructionPartSerializerToDecorate);
            ret &= m_InstructionPartData.CopyTo(m_InstructionPartSerializerToDecorate);
            return ret;
        }
    }
}
