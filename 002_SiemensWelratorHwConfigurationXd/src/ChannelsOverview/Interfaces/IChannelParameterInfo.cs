/*
 * Settable description of one channel parameter: its name in several languages, style, help ID,
 * column name and the adapter that holds its value.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Interfaces
{
    internal interface IChannelParameterInfo
    {
        MultiLanguageString Name { get; set; }
        string Style { get; set; }
        IPropertyAdapter PropertyAdapter { get; set; }
        string HelpId { get; set; }
        string columnName { get; set; }
    }
}
