namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.PropertyPageSelection
{
    /// <summary>
    /// The property page selection, as its users call it.
    /// </summary>
    public interface IPropertyPageSelection : System.IServiceProvider, System.IEquatable<IPropertyPageSelection>, IProjectTextSelection
    {
    }
}
