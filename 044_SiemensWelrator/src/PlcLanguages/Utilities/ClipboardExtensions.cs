using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Welrator.PlcLanguages.Utilities.Clipboard;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System.Windows.Forms;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// Typed wrappers over the clipboard service and formatter cache that replace Type arguments
    /// with generic parameters.
    /// </summary>
    public static class ClipboardExtensions
    {
        #region Formatters

        /// <summary>
        /// Gets or create an instance of <typeparamref name="TFormatter"/> that has a lifetime of <seealso cref="DataScope.Application"/>.
        /// <para>Retrieve the format from the format cache. If it is not registered, create it and register in the cache.</para>
        /// </summary>
        /// <typeparam name="TFormatter">Formatter type.</typeparam>
        /// <param name="formatterCache">An instance of <seealso cref="IFormatterCache"/>.</param>
        /// <returns>An instance of <typeparamref name="TFormatter"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="formatterCache"/> is null.</exception>
        public static TFormatter GetReadOnlyFormatter<TFormatter>(this IFormatterCache formatterCache)
        {
            if (formatterCache == null) { throw new System.ArgumentNullException(nameof(formatterCache)); }
            // Hard cast: a cached formatter not of TFormatter throws InvalidCastException rather
            // than returning null.
            return (TFormatter)formatterCache.GetReadOnlyFormatter(typeof(TFormatter));
        }

        /// <summary>
        /// Tries to reate an instance of <typeparamref name="TFormatter"/> based on the specified <paramref name="dataObject"/>.
        /// </summary>
        /// <typeparam name="TFormatter">Formatter type.</typeparam>
        /// <param name="clipboardService">An instance of <see cref="IClipboardService"/></param>
        /// <param name="dataObject">Non-null instance of <see cref="IDataObject"/>.</param>
        /// <returns>An instance of <typeparamref name="TFormatter"/>; or null.</returns>
        /// <exception cref="ArgumentNullException">Either <paramref name="clipboardService"/> or <paramref name="dataObject"/> is null.</exception>
        public static TFormatter GetReadOnlyFormatter<TFormatter>(this IClipboardService clipboardService, IDataObject dataObject)
        {
            if (clipboardService == null) { throw new System.ArgumentNullException(nameof(clipboardService)); }
            if (dataObject == null) { throw new System.ArgumentNullException(nameof(dataObject)); }

            // Hard cast of the service result; a null result yields null for reference types.
            return (TFormatter)clipboardService.GetReadOnlyFormatter(typeof(TFormatter), dataObject);
        }
        #endregion

        #region ClipboardObjects

        /// <summary>
        /// Evaluate if an <see cref="ITargetClipboardObject"/> contains type information equal to the
        /// specified <paramref name="type"/>
        /// </summary>        
        /// <param name="type"></param>
        /// <returns>Returns true if the type contains of the generic item equal to the specified type; otherwise false.</returns>
        public static bool IsType(this GenericClipboardFormattable generic, string type)
        {
            // A null type is a caller error, while a null generic object is simply no match.
            if (type == null) { throw new System.ArgumentNullException(nameof(type)); }
            if (generic == null) { return false; }

            // Ordinal string equality, so the comparison is case-sensitive.
            if (generic.Type == type)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the <see cref="ITargetClipboardObject"/>.<see cref="ITargetClipboardObject.RealObject"/>
        /// casted to the specified <paramref name="TClipboardFormattable"/>.
        /// </summary>        
        /// <param name="targetClipboardObject">An instance of <see cref="ITargetClipboardObject"/>.</param>
        /// <returns>Returns an object or null.</returns>
        public static TClipboardFormattable GetClipboardFormattable<TClipboardFormattable>(this ITargetClipboardObject targetClipboardObject) where TClipboardFormattable : class
        {
            if (targetClipboardObject == null) { throw new System.ArgumentNullException(nameof(targetClipboardObject)); }
            // Uses as, so a RealObject of another type gives null instead of throwing.
            return targetClipboardObject.RealObject as TClipboardFormattable;
        }

        /// <summary>
        /// Extracts the data of the object based on the <see cref="ITargetClipboardObject.RealObject"/> if this object is of the type <see cref="GenericClipboardFormattable"/>.
        /// </summary>
        /// <param name="clipboardObject">An instance of <see cref="ITargetClipboardObject"/>.</param>
        /// <returns>The data of the defined object.</returns>
        public static string GetGenericClipboardData(this ITargetClipboardObject clipboardObject)
        {
            if (clipboardObject == null) { throw new System.ArgumentNullException(nameof(clipboardObject)); }

            // Null when RealObject is not a GenericClipboardFormattable.
            return clipboardObject.GetClipboardFormattable<GenericClipboardFormattable>()?.Data;
        }

        /// <summary>
        /// Gets the <see cref="ITargetClipboardObject"/> that supports the type information and assists the evaluation.
        /// </summary>
        /// <param name="independentFormatter">An instance of <see cref="IIndependentFormatter"/>.</param>
        /// <param name="type">The type of the <see cref="ITargetClipboardObject"/> to evaluate.</param>
        /// <param name="roles">One or more <see cref="ClipboardObjectRoles"/>.</param>
        /// <returns>Returns an instance of <see cref="ITargetClipboardObjectList"/>.</returns>
        public static ITargetClipboardObjectList GetClipboardObjects(this IIndependentFormatter independentFormatter, string type, ClipboardObjectRoles roles)
        {
            if (independentFormatter == null) { throw new System.ArgumentNullException(nameof(independentFormatter)); }

            // The filter's Match method is passed as the predicate, so each candidate object is
            // tested against both type and roles.
            return independentFormatter.GetClipboardObjects(new ClipboardTypeDescriptorFilter(type, roles).Match);
        }

        /// <summary>
        /// The formatter's clipboard objects that the filter matches, in their order.
        /// </summary>
        public static ITargetClipboardObjectList GetClipboardObjects(this IIndependentFormatter independentFormatter, System.Func<IClipboardObject, bool> match)
        {
            if (independentFormatter == null) { throw new System.ArgumentNullException(nameof(independentFormatter)); }
            if (match == null) { throw new System.ArgumentNullException(nameof(match)); }

            var matching = new System.Collections.Generic.List<IClipboardObject>();
            foreach (IClipboardObject clipboardObject in independentFormatter.GetClipboardObjects())
            {
                if (match(clipboardObject))
                {
                    matching.Add(clipboardObject);
                }
            }
            return new TargetClipboardObjectList(matching);
        }

        /// <summary>
        /// The clipboard objects of a formatter's read access that the filter matches, in their order (the S7-1500 trace).
        /// </summary>
        /// <summary>The objects whose clipboard type matches.</summary>
        public static ITargetClipboardObjectList GetClipboardObjects(this IIndependentFormatter independentFormatter, System.Func<IClipboardTypeDescriptor, bool> match)
        {
            if (match == null) { throw new System.ArgumentNullException(nameof(match)); }

            return independentFormatter.GetClipboardObjects((IClipboardObject clipboardObject) => clipboardObject.TypeDescriptor != null && match(clipboardObject.TypeDescriptor));
        }

        public static ITargetClipboardObjectList GetClipboardObjects(this IIndependentFormatterReadAccess readAccess, System.Func<IClipboardObject, bool> match)
        {
            if (readAccess == null) { throw new System.ArgumentNullException(nameof(readAccess)); }
            if (match == null) { throw new System.ArgumentNullException(nameof(match)); }

            var matching = new System.Collections.Generic.List<IClipboardObject>();
            foreach (IClipboardObject clipboardObject in readAccess.GetClipboardObjects())
            {
                if (match(clipboardObject))
                {
                    matching.Add(clipboardObject);
                }
            }
            return new TargetClipboardObjectList(matching);
        }

        /// <summary>
        /// The objects of the list in their order, so that it can be walked with foreach (the S7-1500 trace does).
        /// </summary>
        public static System.Collections.Generic.IEnumerator<ITargetClipboardObject> GetEnumerator(this ITargetClipboardObjectList list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                yield return list[i];
            }
        }

        /// <summary>
        /// A list of the clipboard objects a filter kept, each given as the object it was read back into.
        /// </summary>
        private sealed class TargetClipboardObjectList : ITargetClipboardObjectList
        {
            private readonly System.Collections.Generic.IList<IClipboardObject> m_Objects;

            internal TargetClipboardObjectList(System.Collections.Generic.IList<IClipboardObject> objects)
            {
                m_Objects = objects;
            }

            public int Count
            {
                get { return m_Objects.Count; }
            }

            public ITargetClipboardObject this[int index]
            {
                get { return new TargetClipboardObject(m_Objects[index]); }
            }
        }

        private sealed class TargetClipboardObject : ITargetClipboardObject
        {
            private readonly IClipboardObject m_ClipboardObject;

            internal TargetClipboardObject(IClipboardObject clipboardObject)
            {
                m_ClipboardObject = clipboardObject;
            }

            public object RealObject
            {
                get { return m_ClipboardObject.RealObject; }
            }
        }
        #endregion
    }

    /// <summary>
    /// Represents a command.
    /// </summary>
    public sealed class Command
    {
        internal string Id { get; }
        internal System.Collections.Generic.List<object> Objects { get; }
        internal Automation.Basics.NameObjectCollection Arguments { get; }

        private Command(string id, System.Collections.Generic.List<object> objects, Automation.Basics.NameObjectCollection arguments)
        {
            // All three parts are required, so a Command always has a non-null id, object list and
            // argument collection.
            Id = id ?? throw new System.ArgumentNullException(nameof(id));
            Objects = objects ?? throw new System.ArgumentNullException(nameof(objects));
            Arguments = arguments ?? throw new System.ArgumentNullException(nameof(arguments));
        }

        public static Command WithId(string commandId)
        {
            return new Command(
                commandId,
                new System.Collections.Generic.List<object>(),
                new Automation.Basics.NameObjectCollection());
        }

        /// <summary>
        /// Returns a new Command, but it refers to the same Objects list and Arguments collection
        /// as this one, so the added object is visible through both.
        /// </summary>
        public Command AndObject(object commandObject)
        {
            var result = Clone();

            result.Objects.Add(commandObject);

            return result;
        }

        public Command AndArgument(string commandArgumentKey, object commandArgumentValue)
        {
            var result = Clone();

            // Indexer assignment, so an existing key is overwritten rather than duplicated.
            result.Arguments[commandArgumentKey] = commandArgumentValue;

            return result;
        }

        private Command Clone()
        {
            return new Command(
                Id,
                Objects,
                Arguments);
        }
    }
}
