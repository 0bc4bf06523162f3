namespace Siemens.Welrator.Lang.Tags.DOLExternal.Navigation.Filters
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Reflection helpers that back the type-based filters; used only inside this assembly.
    /// </summary>
    internal static class TypeExtensions
    {
        #region methods and functions

        #region public static functions

        /// <summary>
        /// Determines whether the <see cref="object"/>
        /// implements the specified generic interface type and, in case
        /// it does, yields the generic type arguments that were used to create
        /// this implementation.
        /// </summary>
        /// <param name="genericInterfaceType">
        /// The generic type.
        /// </param>
        /// <param name="genericTypeArguments">
        /// The generic type arguments that were used to create the 
        /// implementation.
        /// </param>
        /// <returns>
        /// The Boolean result
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="obj"/> or <paramref name="genericInterfaceType"/> 
        /// are null
        /// </exception>
        /// <exception cref="ArgumentException">
        /// if the type is not an interface or is not generic.
        /// </exception>
        public static bool ImplementsGenericInterface(
            this object obj, 
            Type genericInterfaceType, 
            out Type[] genericTypeArguments)
        {
            // All argument checks run here, before any reflection, so bad input fails at the call
            // rather than during the lazy walk below.
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            if (genericInterfaceType == null)
            {
                throw new ArgumentNullException(nameof(genericInterfaceType));
            }

            // IsGenericType is also true for a constructed type such as IList<int>, but only an
            // open definition such as typeof(IEnumerable<>) can ever match below.
            if (!genericInterfaceType.IsGenericType)
            {
                throw new ArgumentException(
                    "Type is not generic.", 
                    nameof(genericInterfaceType));
            }

            // A generic class definition passes the check above, so it is rejected separately;
            // only interfaces are searched for.
            if (!genericInterfaceType.IsInterface)
            {
                throw new ArgumentException(
                    "Type is not an interface.", 
                    nameof(genericInterfaceType));
            }
            
            // Uses the runtime type, not the static type. For example, a List<int> passed as
            // object with typeof(IEnumerable<>) returns true and yields { typeof(int) }.
            return obj.GetType().ImplementsGenericInterface(genericInterfaceType, out genericTypeArguments);
        }
        #endregion

        #region private and utility static functions

        /// <summary>
        /// Determines whether the specified type implements the generic interface type.
        /// </summary>
        /// <param name="type">
        /// The type in the role of <c>this </c>.
        /// </param>
        /// <param name="genericInterfaceType">
        /// The generic interface type.
        /// </param>
        /// <param name="genericTypeArguments">
        /// The generic type arguments that were used to create the 
        /// implementation.
        /// </param>
        /// <returns>
        /// - <c>true </c> if the type implements the specified generic interface,
        /// - <c>false </c> otherwise.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// if <paramref name="type"/> is null
        /// </exception>
        private static bool ImplementsGenericInterface(
            this Type type, 
            Type genericInterfaceType, 
            out Type[] genericTypeArguments)
        {
            // Walks from the runtime type up to System.Object. For an interface type the chain has
            // a single entry, because its BaseType is null.
            var hierarchy = type.GetTypeHierarchy();

            // GetInterfaces already includes inherited interfaces, so the same interface can
            // appear once per level. The first match wins, and the most derived type's interfaces
            // come first. If a type implements the interface with several argument sets, only one
            // of them is returned.
            genericTypeArguments = hierarchy
                .SelectMany(t => t.GetInterfaces())
                .Where(t => t.IsGenericType)
                .Where(t => t.GetGenericTypeDefinition() == genericInterfaceType)
                .Select(t => t.GenericTypeArguments)
                .FirstOrDefault();

            // On false, genericTypeArguments is null, not an empty array.
            return genericTypeArguments != null;
        }

        /// <summary>
        /// Generates the hierarchy of the inheritance chain of the type starting with <c>this </c>proceeding 
        /// /with the base type and its base type etc.
        /// </summary>
        /// <param name="type">
        /// The type in the role of <c>this </c>.
        /// </param>
        /// <returns>
        /// An enumeration
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// if <paramref name="type"/> is null
        /// </exception>
        private static IEnumerable<Type> GetTypeHierarchy(this Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            // The method is an iterator, so the null check above runs only when enumeration
            // starts, not when the method is called.
            yield return type;

            // Only System.Object, interfaces and pointer-like types have no base type; this ends
            // the recursion.
            if (type.BaseType == null)
            {
                yield break;
            }

            // Each level adds one nested iterator, so the cost grows with inheritance depth. Depth
            // is small in practice.
            foreach (var baseType in GetTypeHierarchy(type.BaseType))
            {
                yield return baseType;
            }
        }
        #endregion
        #endregion
    }
}
