/*
 * Controller contract for the channels overview that exposes the parent browsable and lists of
 * browsables grouped under integer keys. SetChannels takes source and target browsable lists plus
 * the selected column names, and CheckEnumarator tests a string against a property adapter.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Interfaces
{
    internal interface IChannelsOverviewController
    {
        IBrowsable ChannelParentBrowsable { get; }

        Dictionary<int, List<IBrowsable>> AssociatedBrowsables { get; }

        void SetChannels(IList<IBrowsable> source, IList<IBrowsable> target, IList<string> selectedColumns);

        bool CheckEnumarator(IPropertyAdapter propertyAdaptor, string valueToCheck);
    }
}
