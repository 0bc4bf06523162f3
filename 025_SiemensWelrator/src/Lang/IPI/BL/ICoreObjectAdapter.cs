namespace Siemens.Welrator.Lang.IPI.BL
{
    /// <summary>
    /// The core object adapter, as its users call it.
    /// </summary>
    public interface ICoreObjectAdapter
    {
        /// <summary>The object's attribute set of the type; default when the object has none.</summary>
        T As<T>();
    }
}
