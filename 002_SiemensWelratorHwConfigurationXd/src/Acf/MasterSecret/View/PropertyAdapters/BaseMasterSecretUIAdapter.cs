/*
 * Base property adapter for master-secret UI elements that also supplies tooltip content. The
 * short tooltip text is a resource id looked up in MasterSecretResources, while the cascaded text
 * and its images are resolved from online help at an oh-hlp:CTHWC address built from the cascaded
 * text id. Every read of MultiLanguageCascadedInfo or ImageStreams resolves again through a new
 * tip provider that is disposed afterwards. The order number, object id and project id are
 * internal fields so derived adapters can pass them to telemetry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.DomainServices.OnlineTreeService;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PropertyAdapters
{
    internal class BaseMasterSecretUIAdapter : SimplePropertyAdapter, IToolTipServiceProvider
    {
        private readonly string m_MessageId;
        private readonly string m_CascadedTextId;
        internal readonly String m_ObjectId;
        internal readonly string m_ProjectId;
        internal readonly string m_OrderNumber;

        internal BaseMasterSecretUIAdapter(string propertyName, Type propertyType, string messageId, string cascadedTextId, string orderNumber, string  objectId, string projectId)
            : base(propertyName, propertyType)
        {
            m_MessageId = messageId;
            m_CascadedTextId = cascadedTextId;
            m_ObjectId = objectId;
            m_ProjectId = projectId;
            m_OrderNumber = orderNumber;
        }

        public MultiLanguageString MultiLanguageToolTipText => new MultiLanguageString(m_MessageId, typeof(MasterSecretResources));

        public MultiLanguageString MultiLanguageCascadedInfo
        {
            get
            {
                // Only the text is needed here, so the image streams from the same resolve are
                // disposed at once.
                GetTextandImages(out string tooltip, out var images);
                if (images != null)
                {
                    foreach (Stream stream in images.Values)
                    {
                        stream?.Dispose();
                    }
                }
                return new MultiLanguageString(tooltip);
            }
        }

        public Dictionary<string, Stream> ImageStreams
        {
            get
            {
                // These streams are handed out undisposed, so the caller owns them and must
                // dispose them.
                GetTextandImages(out _, out var streams);
                return streams;
            }
        }

        public int ToolTipWidth => 0;

        public ToolTipStyle Style => ToolTipStyle.Hint;

        private void GetTextandImages(out string resolvedCascade, out Dictionary<string, Stream> images)
        {
            // These defaults are replaced by the out arguments of Resolve below.
            resolvedCascade = string.Empty;
            images = new Dictionary<string, Stream>();
            using (var tipProvider = TipInfoProviderFactory.Create())
            {
                tipProvider.Resolve($"oh-hlp:CTHWC/{m_CascadedTextId}", null, out resolvedCascade, out images);
            }
        }
    }
}
