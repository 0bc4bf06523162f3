// Stands in for the host framework's Siemens.Automation.Basics.Browsing.IDomainContext.
namespace Siemens.Automation.Basics.Browsing
{
    public interface IDomainContext
    {
        Siemens.Automation.Basics.Browsing.IBrowsable ModelParent { get; }
        Siemens.Automation.Basics.Browsing.IBrowsable ModelRepresentation { get; }
        Siemens.Automation.Basics.Browsing.IBrowsable ModelProperties { get; }
        Siemens.Automation.Basics.Browsing.IBrowsableTypeInfo BrowsableType { get; }
        Siemens.Automation.Basics.Browsing.IBrowsableCollection ModelContent { get; }
        Siemens.Automation.Basics.Browsing.IBrowsableCollection AdditionalModelContent { get; }
        Siemens.Automation.Basics.NameObjectCollection Arguments { get; }
        Siemens.Automation.Basics.NameObjectCollection MacroRecordingArguments { get; }
    }
}
