/*
 * Plain data holder for one channel parameter: its display name, style text, help id, grid column
 * name and the adapter that reads and writes its value. It has no logic or validation.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Model
{
    internal class ChannelParameterInfo : IChannelParameterInfo
    {
        #region public Properties

        public MultiLanguageString Name { get; set; }

        public string Style { get; set; }

        public IPropertyAdapter PropertyAdapter { get; set; }

        public string HelpId { get; set; }

        public string columnName { get; set; }

        #endregion public Properties
    }
}
