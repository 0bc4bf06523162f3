namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.PropertyPageSelection
{
    /// <summary>
    /// The property page selection, as its users call it.
    /// </summary>
    public interface IPropertyPageSelection : Siemens.Automation.Basics.Browsing.IBrowsable, Siemens.Automation.Basics.Browsing.IBrowsableTypeInfo,
        Siemens.Automation.Basics.DataBinding.IPropertyContainer, System.IServiceProvider, System.IEquatable<IPropertyPageSelection>, IProjectTextSelection
    {
    }
}
