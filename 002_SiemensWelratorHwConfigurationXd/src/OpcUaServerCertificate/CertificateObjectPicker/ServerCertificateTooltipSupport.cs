/*
 * Supplies a cascaded tooltip: a short text looked up by message id in the OPC UA resources, plus
 * a longer cascaded text and its images resolved from help content by the cascaded text id. Both
 * cascaded properties call GetTextandImages, so each read does a fresh lookup through a new tip
 * provider. Only the text property disposes the streams it gets back.
 */
using System.Collections.Generic;
using System.IO;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.DomainServices.OnlineTreeService;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateObjectPicker
{
    internal class ServerCertificateTooltipSupport : IToolTipServiceProvider
    {
        /// <summary>
        /// Resource key for the short tooltip text.
        /// </summary>
        private readonly string m_MessageId;
        /// <summary>
        /// Key that is appended to a fixed help-topic prefix to resolve the cascaded text and
        /// images.
        /// </summary>
        private readonly string m_CascadedTextId;

        internal ServerCertificateTooltipSupport(string messageId, string cascadedTextId)
        {
            this.m_MessageId = messageId;
            this.m_CascadedTextId = cascadedTextId;
        }

        public MultiLanguageString MultiLanguageToolTipText
        {
            get { return new MultiLanguageString(this.m_MessageId, typeof(OpcUaResources)); }
        }

        public MultiLanguageString MultiLanguageCascadedInfo
        {

            get
            {
                string resolvedCascade;
                Dictionary<string, Stream> images;
                // The lookup also yields image streams that this property does not use, so it
                // disposes each non-null stream before returning only the text.
                this.GetTextandImages(out resolvedCascade, out images);
                if (images != null)
                {
                    foreach (Stream stream in images.Values)
                    {
                        if (stream != null)
                        {
                            stream.Dispose();
                        }
                    }
                }
                return new MultiLanguageString(resolvedCascade);
            }
        }

        public Dictionary<string, Stream> ImageStreams
        {
            // The streams returned here are not disposed by this class, so the caller owns them
            // and must dispose them.
            get
            {
                string resolvedCascade;
                Dictionary<string, Stream> images;
                this.GetTextandImages(out resolvedCascade, out images);
                return images;
            }
        }

        public int ToolTipWidth
        {
            get { return 0; }
        }


        public ToolTipStyle Style
        {
            get { return ToolTipStyle.Cascaded; }
        }
        private void GetTextandImages(out string resolvedCascade, out Dictionary<string, Stream> images)
        {
            resolvedCascade = string.Empty;
            images = new Dictionary<string, Stream>();
            using (var tooltipProvider = TipInfoProviderFactory.Create())
            {
                // The provider is disposed right after Resolve, so the out results must not depend
                // on it staying alive.
                tooltipProvider.Resolve("oh-hlp:CTHWC/" + this.m_CascadedTextId, null, out resolvedCascade, out images);
            }
        }

    }
}
