using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    /// <summary>
    /// Implements the <see cref="IValueDatabase"/>.
    /// </summary>
    internal class ValueDatabase : IValueDatabase, IValueDatabaseModifications
    {
        /// <summary>
        /// Every instance created by this database is bound to this block, so all values it holds
        /// belong to members of the same block.
        /// </summary>
        private readonly IFBlock m_Block;
        /// <summary>
        /// Keyed by the value type; holds at most one instance per allowed type, created lazily on
        /// first request.
        /// </summary>
        private readonly IDictionary<Type, IValueDatabaseInstance> m_Instances;

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueDatabase"/> class.
        /// </summary>
        /// <param name="block">Represents an instance of <see cref="IFBlock"/>.</param>
        public ValueDatabase(IFBlock block)
        {
            m_Block = block ?? throw new ArgumentNullException(nameof(block));

            m_Instances = new Dictionary<Type, IValueDatabaseInstance>();
        }

        #region IValueDatabase members

        /// <summary>
        /// Gets a value indicating whether any of the type instances have any values. 
        /// </summary>
        public bool HasValues => m_Instances.Values.Any(entity => entity.HasValues);

        /// <summary>
        /// Gets the <see cref="IValueDatabaseInstance{T}"/> instance for the specified type.
        /// </summary>
        /// <typeparam name="T">The type of the dedicated instance.</typeparam>
        /// <returns>The instance.</returns>
        /// <exception cref="InvalidOperationException">
        /// Throws if the type is not allowed by the value database. 
        /// </exception>
        public IValueDatabaseInstance<T> GetTypeInstance<T>()
        {
            if (!IsAllowedType(typeof(T)))
            {
                // Thrown before any instance is created, so a rejected type leaves the dictionary
                // unchanged.
                throw new InvalidOperationException($"Type {typeof(T)} is not yet supported by the {nameof(IValueDatabase)}");
            }

            // Repeated calls for the same type return the same instance, so values set through one
            // call are visible through later calls.
            if (!m_Instances.TryGetValue(typeof(T), out IValueDatabaseInstance instance))
            {
                instance = new ValueDatabaseInstance<T>(this, m_Block);

                m_Instances[typeof(T)] = instance;
            }

            // The cast holds because the entry for typeof(T) is only ever stored as a
            // ValueDatabaseInstance<T>.
            return (IValueDatabaseInstance<T>)instance;
        }

        #endregion

        #region IValueDatabaseModifications members

        public IEnumerable<IDataMemberWriteAction> GetModifications(IDataMemberResolverWithCache resolver)
        {
            // Evaluated lazily; only instances already requested through GetTypeInstance
            // contribute, and an empty dictionary yields no actions.
            return m_Instances
                .Values
                .OfType<IValueDatabaseModifications>()
                .SelectMany(instance => instance.GetModifications(resolver));
        }

        #endregion

        #region Private members

        private bool IsAllowedType(Type type)
        {
            // Only string and long values are accepted; every other type, including int, is
            // rejected.
            if (type == typeof(string) || type == typeof(long))
            {
                return true;
            }

            return false;
        }

        #endregion
    }
}
