/*
 * Stores one shared-access entry per device item in the compile cache service and converts it to
 * and from a binary stream. Callers read either the belongs-to flags or an is-assigned-to answer
 * for a scope. On a miss, the is-assigned-to path runs a caller-supplied initializer once and then
 * reads the cache again. Both AddToCache overloads write through UpdateCache, which creates a new
 * entry only when none was retrieved. Serialize and Deserialize share one field order, so each
 * Write helper must stay paired with its Read helper.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.SystemData;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice
{
    /// <summary>
    /// This is the concrete implementation of the <see cref="ISharedAccessCompileCache"/> interface.
    /// comprising all methods defined in the given interface as well as several complementary methods.
    /// </summary>
    internal class SharedAccessCompileCache : DlcBase, ISharedAccessCompileCache, ICacheObjectSerializer
    {
        #region Types
        /// <summary>
        /// The cached payload for one device item, stored under the key "SharedAccessCacheEntry".
        /// The two AddToCache overloads set either IsAssignedToScopeIndependent or
        /// IsAssignedToLookup, never both.
        /// </summary>
        private sealed class SharedAccessCacheEntry : ISerializableCacheObject
        {
            public string SerializerDlc { get; set; } = "Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.SharedAccessCompileCache";
            /// <summary>
            /// When set, this value answers is-assigned-to for every scope and takes precedence
            /// over IsAssignedToLookup.
            /// </summary>
            public bool? IsAssignedToScopeIndependent { get; set; }
            /// <summary>
            /// Per-scope answers keyed by the scope object's Id. It is null when the
            /// scope-independent value is used.
            /// </summary>
            public Dictionary<ObjectId, bool> IsAssignedToLookup { get; set; }
            public BelongsToCacheEntry? BelongsToCacheEntries { get; set; }
        }
        #endregion

        #region member variables
        private ICacheService m_CacheService;
        /// <summary>
        /// This flag is true only while an initializer delegate runs. A nested lookup for a missing
        /// entry then returns false instead of starting the initializer again.
        /// </summary>
        private bool m_WithinInitializerCallback;
        #endregion

        #region Properties

        /// <summary>
        /// Resolves the service from the working context's DLC resolver on first access and reuses
        /// the stored instance afterwards.
        /// </summary>
        private ICacheService CacheService => m_CacheService ?? (m_CacheService = WorkingContext.DlcResolver.Get<ICacheService>());
        #endregion

        #region Implementation of ISerializableCacheObject

        /// <summary>
        /// Writes three blocks in order: the nullable bool, the nullable dictionary, and the
        /// nullable belongs-to block. Passing true for leaveOpen keeps the caller's stream open
        /// after the writer is disposed. Example: scope-independent true, no lookup and no
        /// belongs-to data give the four bytes 1, 1, 0, 0.
        /// </summary>
        void ICacheObjectSerializer.Serialize(object objectToSerialize, Stream stream)
        {
            var entry = objectToSerialize as SharedAccessCacheEntry;
            // The as cast yields null for both a null argument and any other type, so both are
            // rejected with ArgumentException.
            if (entry == null) throw new ArgumentException("Expect Type SharedAccessCacheEntry", nameof(objectToSerialize));

            using (var writer = new BinaryWriter(stream, Encoding.UTF8, true))
            {
                WriteNullableBool(entry.IsAssignedToScopeIndependent, writer);
                WriteObjectIdBoolDictionary(entry.IsAssignedToLookup, writer);
                WriteNullableBelongsToCacheEntries(entry.BelongsToCacheEntries, writer);
            }
        }

        /// <summary>
        /// Reads the fields in exactly the order Serialize writes them; any mismatch would shift
        /// every later read.
        /// </summary>
        object ICacheObjectSerializer.Deserialize(Stream stream)
        {
            var entry = new SharedAccessCacheEntry();
            using (var reader = new BinaryReader(stream, Encoding.UTF8, true))
            {
                entry.IsAssignedToScopeIndependent = ReadNullableBool(reader);
                entry.IsAssignedToLookup = ReadObjectIdBoolDictionary(reader);
                entry.BelongsToCacheEntries = ReadNullableBelongsToCacheEntries(reader);
            }

            return entry;
        }

        #endregion

        #region Implementation of IDlc
        /// <inheritdoc cref="Siemens.Automation.Basics.IDlc.Clone"/>
        public override IDlc Clone(IWorkingContext workingContext)
        {
            IDlc newInstance = new SharedAccessCompileCache();
            // Returns null rather than an unattached instance when Attach fails.
            return newInstance.Attach(workingContext) == false ? null : newInstance;
        }
        #endregion

        #region static private methods to serialize and deserialize

        /// <summary>
        /// Writes one presence byte, then, only when a value is present, the four flags as one byte
        /// each in declaration order.
        /// </summary>
        private static void WriteNullableBelongsToCacheEntries(BelongsToCacheEntry? value, BinaryWriter writer)
        {
            writer.Write(value.HasValue);
            if (value.HasValue)
            {
                writer.Write(value.Value.BelongsToIntegratedSharedCapableIoDevice);
                writer.Write(value.Value.BelongsToIntegratedSharedCapableIDeviceInterface);
                writer.Write(value.Value.BelongsToIntegratedSharedCapableIDeviceDrive);
                writer.Write(value.Value.BelongsToIntegratedShareableDevice);
            }
        }

        /// <summary>
        /// Object initializers run in written order, so the four ReadBoolean calls consume the
        /// flags in the same order WriteNullableBelongsToCacheEntries wrote them.
        /// </summary>
        private static BelongsToCacheEntry? ReadNullableBelongsToCacheEntries(BinaryReader reader)
        {
            var hasValue = reader.ReadBoolean();
            if (hasValue == false) return null;

            var belongsTo = new BelongsToCacheEntry
            {
                BelongsToIntegratedSharedCapableIoDevice = reader.ReadBoolean(),
                BelongsToIntegratedSharedCapableIDeviceInterface = reader.ReadBoolean(),
                BelongsToIntegratedSharedCapableIDeviceDrive = reader.ReadBoolean(),
                BelongsToIntegratedShareableDevice = reader.ReadBoolean()
            };
            return belongsTo;
        }

        /// <summary>
        /// Writes one presence byte and then the value byte only when present, so null takes one
        /// byte and true or false takes two.
        /// </summary>
        private static void WriteNullableBool(bool? value, BinaryWriter writer)
        {
            writer.Write(value.HasValue);
            if (value.HasValue)
            {
                writer.Write(value.Value);
            }
        }

        private static bool? ReadNullableBool(BinaryReader reader)
        {
            var hasValue = reader.ReadBoolean();
            return hasValue == false ? null : new bool?(reader.ReadBoolean());
        }

        /// <summary>
        /// Writes an Int32 byte count before the raw bytes so that ReadObjectId knows how many
        /// bytes to take.
        /// </summary>
        private static void WriteObjectId(ObjectId value, BinaryWriter writer)
        {
            var bytes = value.ToByteArray();
            writer.Write(bytes.Length);
            writer.Write(bytes);
        }

        private static ObjectId ReadObjectId(BinaryReader reader)
        {
            var numBytes = reader.ReadInt32();
            var bytes = reader.ReadBytes(numBytes);
            // Bytes that ObjectId.TryParse rejects come back as ObjectId.Null instead of throwing.
            return ObjectId.TryParse(bytes, out ObjectId id) ? id : ObjectId.Null;
        }

        /// <summary>
        /// Writes a presence byte and then, if present, an Int32 count followed by each
        /// length-prefixed key and its value byte. A null dictionary writes only a single false
        /// byte and reads back as null. An empty dictionary writes true and a count of 0, so it
        /// reads back as empty rather than null.
        /// </summary>
        private static void WriteObjectIdBoolDictionary(Dictionary<ObjectId, bool> dict, BinaryWriter writer)
        {
            writer.Write(dict != null);
            if (dict == null) return;

            writer.Write(dict.Count);
            foreach (var entry in dict)
            {
                var objectId = entry.Key;
                var value = entry.Value;
                WriteObjectId(objectId, writer);
                writer.Write(value);
            }
        }

        private static Dictionary<ObjectId, bool> ReadObjectIdBoolDictionary(BinaryReader reader)
        {
            Dictionary<ObjectId, bool> res = null;
            var hasValue = reader.ReadBoolean();
            if (hasValue == false) return res;

            var count = reader.ReadInt32();
            res = new Dictionary<ObjectId, bool>();
            for (var i = 0; i < count; i++)
            {
                var objectId = ReadObjectId(reader);
                var value = reader.ReadBoolean();
                // Dictionary.Add throws if the same key is read twice.
                res.Add(objectId, value);
            }

            return res;
        }
        #endregion


        /// <inheritdoc cref="ISharedAccessCompileCache.TryGetBelongsTo"/>
        public bool TryGetBelongsTo(ICoreObject deviceItem, out BelongsToCacheEntry belongsTo)
        {
            // Returns true only when an entry exists and carries belongs-to data. No initializer
            // runs here, so a missing entry returns false with default flags.
            belongsTo = default(BelongsToCacheEntry);
            var accessible = TryGetCacheEntry(deviceItem, out var cacheEntry, out bool _);
            if (accessible == false) return false;
            if (cacheEntry.BelongsToCacheEntries.HasValue == false) return false;

            belongsTo = cacheEntry.BelongsToCacheEntries.Value;
            return true;
        }

        /// <inheritdoc cref="ISharedAccessCompileCache.TryGetIsAssignedToFromCache"/>
        public bool TryGetIsAssignedToFromCache(ICoreObject deviceItem, ICoreObject scope, InitializeCompileCacheDelegate initializer, out bool isAssignedTo)
        {
            isAssignedTo = false;
            var accessible = TryGetCacheEntry(deviceItem, scope, initializer, out var cacheEntry);
            if (accessible == false) return false;

            // The scope-independent value wins for any scope, including a null scope.
            if (cacheEntry.IsAssignedToScopeIndependent.HasValue)
            {
                isAssignedTo = cacheEntry.IsAssignedToScopeIndependent.Value;
                return true;
            }

            // Example: with a stored lookup {A: true}, scope A returns true with isAssignedTo
            // true, while scope B or a null scope returns false.
            if (cacheEntry.IsAssignedToLookup == null) return false;
            if (scope == null) return false;

            return cacheEntry.IsAssignedToLookup.TryGetValue(scope.Id, out isAssignedTo);
        }

        /// <summary>
        /// Returns false when the service reports NotAvailable, without calling the initializer. On
        /// a miss it runs the initializer and then requires the entry to be retrievable.
        /// </summary>
        private bool TryGetCacheEntry(ICoreObject deviceItem, ICoreObject scope, InitializeCompileCacheDelegate initializer, out SharedAccessCacheEntry cacheEntry)
        {
            var found = TryGetCacheEntry(deviceItem, out cacheEntry, out bool isCacheActive);
            if (isCacheActive == false) return false;
            if (found == false)
            {
                if (initializer == null) return false;

                if (m_WithinInitializerCallback)
                {
                    // avoid recursion
                    return false;
                }

                bool success;
                try
                {
                    // The finally block clears the flag even if the initializer throws, so later
                    // lookups can still initialize.
                    m_WithinInitializerCallback = true;
                    success = initializer(deviceItem, scope);
                }
                finally
                {
                    m_WithinInitializerCallback = false;
                }

                if (success == false) return false;

                // Reads again because the initializer is expected to have stored the entry. A
                // successful initializer that stored nothing still yields false.
                found = TryGetCacheEntry(deviceItem, out cacheEntry, out bool cacheIsActive);
                if (found == false) return false;
            }
            return true;
        }

        /// <summary>
        /// Found is true only for Retrieved. isCacheActive is true for any code other than
        /// NotAvailable, so a plain miss reports an active cache with no entry, while a null item
        /// reports an inactive cache.
        /// </summary>
        private bool TryGetCacheEntry(ICoreObject deviceItem, out SharedAccessCacheEntry cacheEntry, out bool isCacheActive)
        {
            cacheEntry = null;
            isCacheActive = false;
            if (deviceItem == null)
            {
                return false;
            }
            var accessCode = CacheService.LoadData<SharedAccessCacheEntry>(deviceItem.Id, "SharedAccessCacheEntry", out cacheEntry);
            isCacheActive = accessCode != CacheAccessCode.NotAvailable;
            return (accessCode == CacheAccessCode.Retrieved);
        }

        /// <summary>
        /// Returns false without calling setDataAction when the cache reports NotAvailable. A
        /// retrieved entry is changed by setDataAction without a SaveData call. Any other access
        /// code starts a fresh entry, fills it and saves it under the same key.
        /// </summary>
        private bool UpdateCache(ICoreObject deviceItem, Action<SharedAccessCacheEntry> setDataAction)
        {
            var accessCode = CacheService.LoadData<SharedAccessCacheEntry>(deviceItem.Id, "SharedAccessCacheEntry", out var entry);

            if (accessCode == CacheAccessCode.NotAvailable)
            {
                return false;
            }

            if (accessCode != CacheAccessCode.Retrieved)
            {
                entry = new SharedAccessCacheEntry();
            }

            setDataAction(entry);

            if (accessCode != CacheAccessCode.Retrieved)
            {
                CacheService.SaveData<SharedAccessCacheEntry>(deviceItem.Id, "SharedAccessCacheEntry", entry);
            }
            return true;
        }

        /// <inheritdoc cref="ISharedAccessCompileCache.AddToCache(Siemens.Automation.ObjectFrame.ICoreObject,BelongsToCacheEntry,Dictionary{ObjectId,bool})"/>
        public bool AddToCache(ICoreObject deviceItem, BelongsToCacheEntry belongsTo, Dictionary<ObjectId, bool> scopeToIsAssigned)
        {
            // Stores per-scope answers and clears the scope-independent value, so
            // TryGetIsAssignedToFromCache falls through to the lookup.
            return UpdateCache(deviceItem, entry =>
            {
                entry.BelongsToCacheEntries = belongsTo;
                entry.IsAssignedToLookup = scopeToIsAssigned;
                entry.IsAssignedToScopeIndependent = null;
            });
        }

        /// <inheritdoc cref="ISharedAccessCompileCache.AddToCache(Siemens.Automation.ObjectFrame.ICoreObject,BelongsToCacheEntry,bool)"/>
        public bool AddToCache(ICoreObject deviceItem, BelongsToCacheEntry belongsTo, bool isAssignedWithoutScope)
        {
            // Stores one answer for all scopes and clears the lookup, so
            // TryGetIsAssignedToFromCache returns this value for any scope.
            return UpdateCache(deviceItem,
                entry =>
                {
                    entry.BelongsToCacheEntries = belongsTo;
                    entry.IsAssignedToLookup = null;
                    entry.IsAssignedToScopeIndependent = isAssignedWithoutScope;
                });
        }

        /// <inheritdoc cref="ISharedAccessCompileCache.IsCached(Siemens.Automation.ObjectFrame.ICoreObject)"/>
        public bool IsCached(ICoreObject deviceItem)
        {
            // Checks only that the key exists for the item's Id; it neither loads nor deserializes
            // the entry.
            return CacheService.Contains(deviceItem.Id, "SharedAccessCacheEntry");
        }
    }
}
