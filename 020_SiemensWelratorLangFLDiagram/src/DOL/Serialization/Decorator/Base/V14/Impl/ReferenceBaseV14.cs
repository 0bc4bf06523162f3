/*
 * Buffers the data of one FLD reference for a V14 net and writes it to a decorated reference
 * exchange when the net flushes. The Add methods only store values in a ReferenceDataV14
 * container. Create asks the factory delegate for the decorated reference, FlushData forwards the
 * stored values through that reference's Add methods, and Purge clears both. Update, flush and
 * purge go through protected virtual methods that subclasses can override, while Create is done
 * directly in the explicit member.
 */
using System;
using System.Diagnostics;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Impl {

    /// <summary>
    /// In the debugger, unset identifiers show as 0 and an unset display name shows as an empty
    /// string.
    /// </summary>
    [DebuggerDisplay("UId={ReferenceData.UId ?? 0}, RefId={ReferenceData.RefId ?? 0}, DisplayName={ReferenceData.DisplayString ?? \"\"}, {GetType().FullName}")]
    internal class ReferenceBaseV14 : IExchangeReferenceV14, IFlushDataV14, IUpdateDataV14, IIntegerUIdElementV14, IPurgeDataV14, ICreateExchangeToDecorateV14 {

        private NetBaseV14 m_NetBase;
        private IExchangeReferenceV14 m_ReferenceExchangeToDecorate;
        private Func<IExchangeReferenceV14> m_CreateReferenceExchangeToDecorate;

        /// <summary>
        /// Optional fields stay null until their Add method runs, which lets FlushData tell unset
        /// values from set ones.
        /// </summary>
        private DataContainer.V14.ReferenceDataV14 m_ReferenceData = new DataContainer.V14.ReferenceDataV14();

        public ReferenceBaseV14(NetBaseV14 netBase, Func<IExchangeReferenceV14> createReferenceExchangeToDecorate) {
            if (netBase == null) {
                throw new ArgumentNullException("netBase");
            }
            if (createReferenceExchangeToDecorate == null) {
                throw new ArgumentNullException("createReferenceExchangeToDecorate");
            }
            m_NetBase = netBase;
            m_CreateReferenceExchangeToDecorate = createReferenceExchangeToDecorate;
        }

        protected DataContainer.V14.ReferenceDataV14 ReferenceData {
            get { return m_ReferenceData; }
        }

        protected NetBaseV14 NetBase {
            get { return m_NetBase; }
        }

        protected IErrorFeedback ErrorFeedback {
            get { return m_NetBase.ErrorFeedback; }
        }

        protected virtual bool FlushData() {
            bool success = true;
            // The buffer is null only after Purge, so a flush after Purge logs
            // ReferenceDoesNotExist and stops there.
            if (m_ReferenceData == null) {
                m_NetBase.ErrorFeedback.LogReferenceError(ErrorKind.ReferenceDoesNotExist, null);
                success = false;
                return success;
            }
            // Create must run before this point, because the decorated reference is dereferenced
            // directly. Values go out in a fixed order: conversion type, display name, layer, ref
            // id, UId. The first Add that returns false skips the rest.
            if (m_ReferenceData.ConversionType.HasValue) {
                success = success && m_ReferenceExchangeToDecorate.AddConversionType(m_ReferenceData.ConversionType.Value);
            }
            // The display name is forwarded whether or not it was set, so a null name reaches the
            // decorated reference.
            success = success && m_ReferenceExchangeToDecorate.AddDisplayName(m_ReferenceData.DisplayString);
            if (m_ReferenceData.Layer.HasValue) {
                success = success && m_ReferenceExchangeToDecorate.AddLayer(m_ReferenceData.Layer.Value);
            }
            if (m_ReferenceData.RefId.HasValue) {
                success = success && m_ReferenceExchangeToDecorate.AddIdentRefId(m_ReferenceData.RefId.Value);
            }
            if (m_ReferenceData.UId.HasValue) {
                success = success && m_ReferenceExchangeToDecorate.AddUId(m_ReferenceData.UId.Value);
            }
            return success;
        }

        protected virtual bool UpdateData() {
            return true;
        }

        protected virtual bool Purge() {
            bool success = true;
            m_ReferenceData = null;
            m_ReferenceExchangeToDecorate = null;
            return success;
        }

        public int? UId {
            // Reads through the buffer, so it throws once Purge has nulled it.
            get { return m_ReferenceData.UId; }
        }

        public bool AddUId(int uId) {
            m_ReferenceData.UId = uId;
            return true;
        }

        public bool AddIdentRefId(int refId) {
            m_ReferenceData.RefId = refId;
            return true;
        }

        public bool AddDisplayName(string displayString) {
            m_ReferenceData.DisplayString = displayString;
            return true;
        }

        public bool AddConversionType(ConversionType conversionType) {
            m_ReferenceData.ConversionType = conversionType;
            return true;
        }

        public bool AddLayer(ElementLayer layer) {
            m_ReferenceData.Layer = layer;
            return true;
        }

        bool IUpdateDataV14.UpdateData() {
            return UpdateData();
        }

        bool IFlushDataV14.FlushData() {
            return FlushData();
        }

        bool IPurgeDataV14.Purge() {
            return Purge();
        }

        bool ICreateExchangeToDecorateV14.Create() {
            var result = true;
            m_ReferenceExchangeToDecorate = m_CreateReferenceExchangeToDecorate();
            return result;
        }

    }

}
