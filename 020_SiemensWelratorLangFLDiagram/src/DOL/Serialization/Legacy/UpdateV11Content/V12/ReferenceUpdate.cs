using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV11Content.V12.Dependency;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV11Content.V12
{
    /// <summary>
    /// Update to V12: This class decorates IExchangeReferenceV12 with V11 updating functionality
    /// </summary>
    /// <remarks>
    /// This class builds a data container from received data and when flushed it copies it to the caller of the API.
    /// Update functionality is applied on the container only.
    /// </remarks>
    class ReferenceUpdate : UpdateBase, IExchangeReferenceV12, IUpdateAndFlushData
    {
        /// <summary>
        /// The reference serializer to decorate
        /// </summary>
        private IExchangeReferenceV12 m_ReferenceSerializerToDecorate;

        /// <summary>
        /// The referenceDataContainer
        /// </summary>
        private ReferenceDataV12 m_ReferenceData = new ReferenceDataV12();

        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceUpdate" /> class.
        /// </summary>
        /// <param name="referenceSerializerToDecorate">The IExchangeReference which we want to decorate</param>
        /// <param name="writerDependency">The writer dependency.</param>
        /// <exception cref="System.ArgumentNullException">referenceSerializerToDecorate</exception>
        public ReferenceUpdate(IExchangeReferenceV12 referenceSerializerToDecorate, IDependency writerDependency)
            : base(writerDependency)
        {
            // A null decorated serializer is rejected up front, so the flush never has to check it
            // before copying the container.
            if (referenceSerializerToDecorate == null)
            {
                throw new ArgumentNullException("referenceSerializerToDecorate");
            }

            // The decorated serializer receives nothing until UpdateAndFlushData runs; every Add
            // call only fills m_ReferenceData.
            m_ReferenceSerializerToDecorate = referenceSerializerToDecorate;
        }

        /// <summary>
        /// Reads back from the container, so it is null until AddIdentRefId has been called.
        /// </summary>
        public int? IdentRefId
        {
            get { return m_ReferenceData.RefId; }
        }

        /// <summary>
        /// Updates the v11 content.
        /// </summary>
        /// <returns>False if errors occurred. True otherwise.</returns>
        private bool UpdateV11Content()
        {
            // References need no V11 repair yet; this always succeeds, so the flush result rests
            // only on the copy.
            return true;
        }

        /// <summary>
        /// Add an uId.
        /// </summary>
        /// <param name="uId">The u identifier.</param>
        /// <returns>False in case of error. True otherwise.</returns>
        public bool AddUId(int uId)
        {
            bool result = true;

            // Each Add call overwrites the stored value, so a second call for the same field keeps
            // only the last value.
            m_ReferenceData.UId = uId;

            return result;
        }

        /// <summary>
        /// Add the ident reference id
        /// </summary>
        /// <param name="refId">The ident reference id.</param>
        /// <returns>False in case of error. True otherwise.</returns>
        public bool AddIdentRefId(int refId)
        {
            bool result = true;

            m_ReferenceData.RefId = refId;

            return result;
        }

        /// <summary>
        /// Add the all-in display name.
        /// </summary>
        /// <param name="displayString">The display string/name.</param>
        /// <returns>False in case of error. True otherwise.</returns>
        public bool AddDisplayName(string displayString)
        {
            bool result = true;

            m_ReferenceData.DisplayString = displayString;

            return result;
        }

        /// <summary>
        /// Adds the type of the conversion.
        /// </summary>
        /// <param name="conversionType">The conversion type.</param>
        /// <returns>False in case of error. True otherwise.</returns>
        public bool AddConversionType(ConversionType conversionType)
        {
            bool result = true;
            m_ReferenceData.ConversionType = conversionType;
            return result;
        }

        /// <summary>
        /// Adds the layer.
        /// </summary>
        /// <param name="layer">The layer.</param>
        /// <returns>False in case of error. True otherwise.</returns>
        public bool AddLayer(ElementLayer layer)
        {
            bool result = true;

            m_ReferenceData.Layer = layer;

            return result;
        }

        /// <summary>
        /// Updates the and flush data to decorated object.
        /// </summary>
        /// <returns>False in case of error. True otherwise.</returns>
        bool IUpdateAndFlushData.UpdateAndFlushData()
        {
            // The update must run before the consistency check and the copy, so the decorated
            // serializer only ever sees repaired data.
            bool result = UpdateV11Content();

            m_ReferenceData.CheckConsistency();

            // A non-short-circuit AND is used so the copy always runs, even when the update
            // reported an error.
            return result & m_ReferenceData.CopyTo(m_ReferenceSerializerToDecorate);
        }

    }

}
