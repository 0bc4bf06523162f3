using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    /// <summary>
    /// Implements the <see cref="IValueDatabaseInstance{T}"/>.
    /// </summary>
    /// <typeparam name="T">The target type of the dedicated instance.</typeparam>
    internal class ValueDatabaseInstance<T> : IValueDatabaseInstance<T>, IValueDatabaseInstance, IValueDatabaseModifications
    {
        private readonly IValueDatabase m_Database;
        private readonly IFBlock m_Block;

        /// <summary>
        /// Each member maps to its last assigned value plus its value type; a later SetValue for
        /// the same member replaces the earlier pair.
        /// </summary>
        private IDictionary<ICompileInterfaceMember, Tuple<T, ValueDatabaseType>> m_Values;

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueDatabaseInstance{T}"/> class.
        /// </summary>
        /// <param name="valueDatabase">Represents an instance of <see cref="IValueDatabase"/>.</param>
        /// <param name="block">Represents an instance of <see cref="IFBlock"/>.</param>
        public ValueDatabaseInstance(IValueDatabase valueDatabase, IFBlock block)
        {
            m_Database = valueDatabase ?? throw new ArgumentNullException(nameof(valueDatabase));

            m_Block = block ?? throw new ArgumentNullException(nameof(block));
        }

        #region Public members

        /// <summary>
        /// Gets the owning <see cref="IValueDatabase"/>.
        /// </summary>
        public IValueDatabase Database => m_Database;

        #endregion

        #region IValueDatabaseInstance{T} members

        private IDictionary<ICompileInterfaceMember, Tuple<T, ValueDatabaseType>> Values
        {
            get
            {
                // Created on first access, so the property never returns null even before any
                // value has been set.
                return m_Values ?? (m_Values = new Dictionary<ICompileInterfaceMember, Tuple<T, ValueDatabaseType>>());
            }
        }

        /// <summary>
        /// Gets a value indicating whether any of the members have any values. 
        /// </summary>
        public bool HasValues => Values != null && Values.Count > 0;

        /// <summary>
        /// Tries to get the value for the specified <see cref="ICompileInterfaceMember"/> .
        /// </summary>
        /// <param name="dataMember">Represents an instance of <see cref="ICompileInterfaceMember"/>.</param>
        /// <param name="plainValue">
        /// Contains the plainValue of type <typeparamref name="T"/>, if the return value is true.
        /// otherwise it contains the default(<typeparamref name="T"/>).
        /// </param>
        /// <param name="valueType">Determines the <see cref="ValueDatabaseType"/>, if the return value is true.</param>
        /// <returns>
        /// true if the <paramref name="dataMember"/> has been found within the dictionary. 
        /// otherwise false.
        /// </returns>
        public bool TryGetValue(ICompileInterfaceMember dataMember, out T plainValue, out ValueDatabaseType valueType)
        {
            // HasValues is checked first so that a lookup on an empty instance needs no further
            // dictionary search.
            if (HasValues && Values.TryGetValue(dataMember, out Tuple<T, ValueDatabaseType> data))
            {
                plainValue = data.Item1;
                valueType = data.Item2;

                return true;
            }

            plainValue = default(T);
            valueType = default(ValueDatabaseType);

            return false;
        }

        /// <summary>
        /// Sets a value for the defined <see cref="ICompileInterfaceMember"/> .
        /// </summary>
        /// <param name="dataMember">Represents an instance of <see cref="ICompileInterfaceMember"/>.</param>
        /// <param name="value">The plainValue of type <see cref="T"/>.</param>
        /// <param name="valueType">Determines the <see cref="ValueDatabaseType"/>.</param>
        public void SetValue(ICompileInterfaceMember dataMember, T value, ValueDatabaseType valueType)
        {
            if (dataMember == null)
            {
                throw new ArgumentNullException(nameof(dataMember));
            }

            // Members of any other block are rejected, keeping all stored values tied to the block
            // this instance was created for.
            if (!dataMember.Block.Equals(m_Block))
            {
                throw new ArgumentOutOfRangeException(nameof(dataMember));
            }

            Values[dataMember] = new Tuple<T, ValueDatabaseType>(value, valueType);
        }

        /// <summary>
        /// Sets a default value for the defined <see cref="ICompileInterfaceMember"/>, if the value was not already defined.
        /// </summary>
        /// <param name="dataMember">Represents an instance of <see cref="ICompileInterfaceMember"/>.</param>
        /// <param name="value">The plainValue of type <see cref="T"/>.</param>
        /// <param name="valueType">Determines the <see cref="ValueDatabaseType"/>.</param>
        public void SetDefaultValue(ICompileInterfaceMember dataMember, T value, ValueDatabaseType valueType)
        {
            // An existing entry wins, so a default never overwrites a value set earlier; a null
            // member fails here with the dictionary's own exception before reaching the checks in
            // SetValue.
            if (!Values.ContainsKey(dataMember))
            {
                SetValue(dataMember, value, valueType);
            }
        }

        IEnumerable<KeyValuePair<ICompileInterfaceMember, T>> IValueDatabaseInstance<T>.Values
        {
            get
            {
                // Returning early yields an empty sequence; as an iterator, this check runs on
                // enumeration rather than on property access.
                if(!HasValues)
                {
                    yield break;
                }

                // Only the plain value is exposed; the stored value type is dropped.
                foreach (KeyValuePair<ICompileInterfaceMember, Tuple<T, ValueDatabaseType>> pair in Values)
                {
                    yield return new KeyValuePair<ICompileInterfaceMember, T>(pair.Key, pair.Value.Item1);
                }
            }
        }

        #endregion

        #region IValueDatabaseModifications

        public IEnumerable<IDataMemberWriteAction> GetModifications(IDataMemberResolverWithCache resolver)
        {
            if(!HasValues)
            {
                return Enumerable.Empty<IDataMemberWriteAction>();
            }

            // One cache is shared by all entries of this call, so each call builds a fresh cache
            // for its own resolver.
            IDefaultValueCache<T> cache = new DefaultValueCache<T>(resolver);

            // The query is lazy: members are resolved and actions built on enumeration, against
            // the dictionary contents at that time. Only members whose value differs from what the
            // action reports as unchanged are returned.
            return Values
                .Select(pair => CreateEntry(resolver, cache, pair.Key, pair.Value.Item1))
                .Where(writeAction => writeAction.HasValueChanged);
        }

        #endregion

        #region Private members

        private IDataMemberWriteAction CreateEntry(IDataMemberResolverWithCache resolver, IDefaultValueCache<T> cache, ICompileInterfaceMember member, T value)
        {
            // Resolved against this instance's block interface, which matches the member's block
            // as enforced by SetValue.
            IFDataMember fobMember = resolver.ResolveDataMember(member, m_Block.BlockInterface);

            return new DataMemberWriteAction<T>(value, fobMember, cache);
        }

        #endregion
    }
}
