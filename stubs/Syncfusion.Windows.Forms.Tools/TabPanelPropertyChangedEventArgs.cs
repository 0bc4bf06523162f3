// Stands in for the Syncfusion control library (no registry serves it): names the property of
// a TabPanelData that changed.
using System;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TabPanelPropertyChangedEventArgs : EventArgs
    {
        public TabPanelPropertyChangedEventArgs(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; }
    }
}
