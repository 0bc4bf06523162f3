// Stands in for the DevExpress control library (no registry serves it): a list of saved properties, found
// by name.
using System.Collections;
namespace DevExpress.Utils.Serializing.Helpers
{
    public interface IXtraPropertyCollection : ICollection
    {
        XtraPropertyInfo this[string name] { get; }
    }
}
