// Stands in for the DevExpress control library (no registry serves it): an object whose methods and
// properties can be reached by name.
namespace DevExpress.XtraPrinting
{
    public interface IAccessible
    {
        object InvokeMethod(string name, object[] args);

        object GetProperty(string name);

        void SetProperty(string name, object value);
    }
}
