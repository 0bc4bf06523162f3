/*
 * Buffers one V12 reference's data and writes it to the decorated reference serializer on flush.
 * NetUpdate uses it for both labels and references. The flush's content update makes no change and
 * returns true, so the buffered data is only checked and copied.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV12Content.V12.Dependency;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV12Content.V12
{
    internal class ReferenceUpdate : UpdateBase, IExchangeReferenceV12, IUpdateAndFlushData
    {
        /// <summary>
        /// The real serializer; it receives the buffered data only in UpdateAndFlushData.
        /// </summary>
        private IExchangeReferenceV12 m_ReferenceSerializerToDecorate;
        private ReferenceDataV12 m_ReferenceData = new ReferenceDataV12();

        public ReferenceUpdate(IExchangeReferenceV12 referenceSerializerToDecorate, IDependency writerDependency)
            : base(writerDependency)
        {
            if (referenceSerializerToDecorate == null)
            {
                throw new ArgumentNullException("referenceSerializerToDecorate");
            }
            m_ReferenceSerializerToDecorate = referenceSerializerToDecorate;
        }

        /// <summary>
        /// Returns the ref id stored by AddIdentRefId, or null if it was never called.
        /// </summary>
        public int? IdentRefId
        {
            get
            {
                return m_ReferenceData.RefId;
            }
        }

        /// <summary>
        /// Makes no change and always returns true, so references pass through as they were
        /// buffered.
        /// </summary>
        private bool UpdateV11Content()
        {
            return true;
        }

        /// <summary>
        /// Setters overwrite the buffered value and always return true.
        /// </summary>
        public bool AddUId(int uId)
        {
            bool retValue = true;

            m_ReferenceData.UId = uId;

            return retValue;
        }

        public bool AddIdentRefId(int refId)
        {
            bool retValue = true;

            m_ReferenceData.RefId = refId;

            return retValue;
        }

        public bool AddDisplayName(string displayString)
        {
            bool retValue = true;

            m_ReferenceData.DisplayString = displayString;

            return retValue;
        }

        public bool AddConversionType(ConversionType conversionType)
        {
            bool retValue = true;

            m_ReferenceData.ConversionType = conversionType;

            return retValue;
        }

        public bool AddLayer(ElementLayer layer)
        {
            bool retValue = true;

            m_ReferenceData.Layer = layer;

            return retValue;
        }

        /// <summary>
        /// The steps run in order: content update, consistency check, copy. The &amp; means the
        /// copy runs whatever the update step returned.
        /// </summary>
        bool IUpdateAndFlushData.UpdateAndFlushData()
        {
            bool retValue = true;
            retValue &= this.UpdateV11Content();
            m_ReferenceData.CheckConsistency();

            return retValue & m_ReferenceData.CopyTo(m_ReferenceSerializerToDecorate);
        }

    }
}
