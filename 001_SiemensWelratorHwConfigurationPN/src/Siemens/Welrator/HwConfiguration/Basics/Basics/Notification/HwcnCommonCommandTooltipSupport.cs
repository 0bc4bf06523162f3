using System.Collections.Generic;
using System.IO;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices.OnlineTreeService;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Notification
{
    /// <summary>
    /// The tooltip of a property adapter: the one it offers as a service, else the one a common-command adapter holds
    /// (a hint of its text, no images).
    /// </summary>
    public class HwcnCommonCommandTooltipSupport : IToolTipServiceProvider
    {
        private readonly IToolTipServiceProvider m_AdapterToolTip;

        public HwcnCommonCommandTooltipSupport(IPropertyAdapter propertyAdapter)
        {
            m_AdapterToolTip = propertyAdapter?.GetService(typeof(IToolTipServiceProvider)) as IToolTipServiceProvider;
            MultiLanguageToolTipText = m_AdapterToolTip?.MultiLanguageToolTipText ?? (propertyAdapter as HwcnCommonCommandPropertyAdapterBase)?.Tooltip;
        }

        public MultiLanguageString MultiLanguageToolTipText { get; }

        public MultiLanguageString MultiLanguageCascadedInfo => m_AdapterToolTip?.MultiLanguageCascadedInfo;

        public Dictionary<string, Stream> ImageStreams => m_AdapterToolTip?.ImageStreams ?? new Dictionary<string, Stream>();

        public int ToolTipWidth => m_AdapterToolTip?.ToolTipWidth ?? 0;

        public ToolTipStyle Style => m_AdapterToolTip?.Style ?? (MultiLanguageToolTipText == null ? ToolTipStyle.None : ToolTipStyle.Hint);
    }
}
