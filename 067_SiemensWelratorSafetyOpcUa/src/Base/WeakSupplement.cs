using System.Runtime.CompilerServices;

namespace Siemens.Welrator.Safety.OpcUa.Base
{
    /// <summary>
    /// Simple weak supplement table to store <see cref="TSupplement"/> while <see cref="TObject"/> is alive.
    /// </summary>
    /// <typeparam name="TObject">Type of the object.</typeparam>
    /// <typeparam name="TSupplement">Type of the supplement.</typeparam>
    public static class WeakSupplement<TObject, TSupplement> where TObject : class where TSupplement : WeakSupplementBase<TObject>
    {
        /// <summary>
        /// Finds supplement for object or creates new, if no supplement is found.
        /// </summary>
        /// <param name="tObject">Object to observe for supplements.</param>
        /// <param name="createValueCallback">Supplement creation function.</param>
        /// <returns>Returns a new or a old supplement.</returns>
        public static TSupplement Get(TObject tObject, ConditionalWeakTable<TObject, TSupplement>.CreateValueCallback createValueCallback)
        {
            // Looks up by reference identity; the callback runs only when no supplement exists
            // yet, and concurrent callers receive the same stored supplement.
            return Store.GetValue(tObject, createValueCallback);
        }

        /// <summary>
        /// Being a static in a generic class, there is one table for each TObject and TSupplement
        /// pair.
        /// </summary>
        private static ConditionalWeakTable<TObject, TSupplement> Store { get; } = new ConditionalWeakTable<TObject, TSupplement>();
    }

    /// <summary>
    /// Abstract base class for weak supplements.
    /// </summary>
    /// <typeparam name="TObject">Type of the object to observe.</typeparam>
    public abstract class WeakSupplementBase<TObject> where TObject : class
    {
        /// <summary>
        /// Creates new instance with given object to observe.
        /// </summary>
        /// <param name="baseObject">Object to observe.</param>
        protected WeakSupplementBase(TObject baseObject)
        {
            // The supplement holds a strong reference to its object; the weak table still frees
            // the entry, as its values do not keep their keys alive.
            Object = baseObject;
        }

        /// <summary>
        /// Gets object associated with this supplement.
        /// </summary>
        public TObject Object { get; }
    }
}
