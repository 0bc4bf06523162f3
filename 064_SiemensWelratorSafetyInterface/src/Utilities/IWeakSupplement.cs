using System;

namespace Siemens.Welrator.Safety.Interface.Utilities
{
    /// <summary>
    /// An interface for the classes that support weak binding.
    /// Because weak binding can cause GC cleanup, objects should save a reference to the object as a weak supplement.
    /// </summary>
    public interface IWeakSupplement<TObject> where TObject : class
    {
        /// <summary>
        /// Gets the object that is attached as supplement. May return "null".
        /// </summary>
        TObject Object { get; }
    }
}
