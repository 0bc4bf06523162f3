/*
 * Collects a program tree's global accesses as plain data: block, periphery and memory accesses,
 * an access type for each failsafe address, and optional parameters. LoadFrom hands the instance
 * to the injected converter, which fills these collections. Equality and hashing go by the
 * collections' contents, so two separately loaded storages can compare equal.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class PlainTreeStorage : IPlainTreeStorage, IPlainTreeStorageLoader
    {
        /// <summary>
        /// Set once in the constructor, and used only by LoadFrom to populate this instance.
        /// </summary>
        private readonly IPlainGlobalAccessConverter m_PlainGlobalAccessConverter;

        public PlainTreeStorage(IPlainGlobalAccessConverter plainGlobalAccessConverter)
        {
            m_PlainGlobalAccessConverter = plainGlobalAccessConverter;
            // All collections start empty, so Equals and GetHashCode never meet a null collection
            // of their own.
            BlockAccesses = new List<IBlockAccessStorage>();
            PeripheryAccesses = new List<IPeripheryAccessStorage>();
            MemoryAccesses = new List<IMemoryAccessStorage>();
            StoredInputOutputAccesTypes = new Dictionary<IFailsafeAddressStorage, IAccessTypeStorage>();
            OptionalParameterStorages = new List<IOptionalParameterStorage>();
        }

        public IList<IBlockAccessStorage> BlockAccesses { get; }
        public IList<IPeripheryAccessStorage> PeripheryAccesses { get; }
        public IList<IMemoryAccessStorage> MemoryAccesses { get; }
        public IDictionary<IFailsafeAddressStorage, IAccessTypeStorage> StoredInputOutputAccesTypes { get; }
        public IList<IOptionalParameterStorage> OptionalParameterStorages { get; }
        /// <summary>
        /// Compares each collection element by element in enumeration order, so the same items in a
        /// different order are unequal. The dictionary is compared as a sequence of key/value
        /// pairs. Any IPlainTreeStorage implementation can match.
        /// </summary>
        private bool Equals(IPlainTreeStorage other)
        {
            return other != null &&
                   BlockAccesses.SequenceEqual(other.BlockAccesses) &&
                   PeripheryAccesses.SequenceEqual(other.PeripheryAccesses) &&
                   MemoryAccesses.SequenceEqual(other.MemoryAccesses) &&
                   OptionalParameterStorages.SequenceEqual(other.OptionalParameterStorages) &&
                   StoredInputOutputAccesTypes.SequenceEqual(other.StoredInputOutputAccesTypes);
        }

        public override bool Equals(object obj)
        {
            // An object that is not an IPlainTreeStorage becomes null here and yields false.
            return Equals(obj as IPlainTreeStorage);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Each collection is hashed on its own, then folded in with factor 31. Dictionary
                // keys and values are hashed separately.
                int hash = CombineHashes(BlockAccesses);
                hash = hash * 31 + CombineHashes(PeripheryAccesses);
                hash = hash * 31 + CombineHashes(MemoryAccesses);
                hash = hash * 31 + CombineHashes(StoredInputOutputAccesTypes.Keys);
                hash = hash * 31 + CombineHashes(StoredInputOutputAccesTypes.Values);
                hash = hash * 31 + CombineHashes(OptionalParameterStorages);
                return hash;
            }
        }

        private static int CombineHashes<T>(IEnumerable<T> items)
        {
            unchecked
            {
                // An empty sequence yields 17. One item with hash 5 gives 17*31+5 = 532. Null
                // items add 0, and overflow wraps because of unchecked.
                int hash = 17;
                foreach (var item in items)
                {
                    hash = hash * 31 + (item == null ? 0 : item.GetHashCode());
                }
                return hash;
            }
        }
        public void LoadFrom(IPlainGlobalAccesses plainGlobalAccesses, IEnumerable<IFNode> callNodes)
        {
            // Passes this instance, so the converter writes into its collections. LoadFrom itself
            // clears nothing first.
            m_PlainGlobalAccessConverter.ConvertToStorage(plainGlobalAccesses, callNodes, this);
        }
    }
}
