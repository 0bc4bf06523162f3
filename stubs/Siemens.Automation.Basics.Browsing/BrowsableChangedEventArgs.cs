// Stands in for the host framework's Siemens.Automation.Basics.Browsing.BrowsableChangedEventArgs:
// a property of a browsable that changed.
namespace Siemens.Automation.Basics.Browsing
{
    public class BrowsableChangedEventArgs : System.EventArgs
    {
        public BrowsableChangedEventArgs(IBrowsable browsable, string propertyName, object newValue)
        {
            Browsable = browsable;
            PropertyName = propertyName;
            NewValue = newValue;
        }

        public IBrowsable Browsable { get; }
        public string PropertyName { get; }
        public object NewValue { get; }
    }
}
