using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Fingerprints
{
	/// <summary>
	/// Represents an identifier for a fingerprint providing a ETSP checksum. PLC-related fingerprints are predefined
	/// in this class.
	/// </summary>
	[PublicUse]
	[DebuggerDisplay("ID = {ToString()} | Index = {m_FingerprintIndex}")]
	public struct FingerprintId
		: IEquatable<FingerprintId>
	{
		// Offset for caching, to provide a valid struct (like default)
		internal const int FingerprintCacheIndexOffset = 1;

		//
		// well-known fingerprints ids
		//
		internal const int IdLength = 36;

		/// <summary>
		/// Only General, Interface, Code and Comments have an Id* counterpart of IdLength
		/// characters; the other fingerprints can be given only by name.
		/// </summary>
		internal const string ConfigNameGeneral = "General";
		internal const string IdGeneral = "0DFBB2BF-E3D9-4BAB-805A-25FBA3A64870";
		internal const string ConfigNameInterface = "Interface";
		internal const string ConfigNameUserLibraryInterface = "UserLibraryInterface";
		internal const string IdInterface = "A0AE9693-5525-4A07-AA3B-A3BDCC831871";
		internal const string ConfigNameCode = "Code";
		internal const string ConfigNameProgramCodeWithOutComments = "ProgramCodeWithOutComments";
		internal const string IdCode = "DD940BFE-1B2B-474B-9DDE-147B399D4F2C";
		internal const string ConfigNameComments = "Comments";
		internal const string ConfigNameRuntime = "Runtime";
		internal const string IdComments = "BFE8D5E4-49BD-45E8-9697-7EC4A6FF0892";

		internal const string ConfigNameCallerMemoryLayoutSignature = "CallerMemoryLayout";
		internal const string ConfigNameStructureMemoryLayoutSignature = "StructureMemoryLayout";
		internal const string ConfigNameVersionControlInterface = "VersionControlInterface";
		/// <summary>
		/// Holds the cache index plus FingerprintCacheIndexOffset, which leaves 0 for
		/// default(FingerprintId) so that no real id equals the default.
		/// </summary>
		readonly int m_FingerprintIndex;

		/// <summary>
		/// Must stay above all static FingerprintId fields, because static initializers run in
		/// textual order and those fields call into s_Cache. The list order fixes the indices:
		/// General 0, Interface 1, Code 2, ProgramCodeWithOutComments 3, Comments 4, Runtime 5,
		/// VersionControlInterface 6.
		/// </summary>
		static readonly FingerprintIdCache s_Cache = new FingerprintIdCache(new[]
		{
			ConfigNameGeneral,
			ConfigNameInterface,
			ConfigNameCode,
			ConfigNameProgramCodeWithOutComments,
			ConfigNameComments,
			ConfigNameRuntime,
			ConfigNameVersionControlInterface,
		});

		/// <summary>
		/// Provides a <see cref="FingerprintId" /> handling the general fingerprint of type 1
		/// which is independent of programming language or compiler version
		/// and is calculated by the compiler before it starts compilation.
		/// </summary>
		/// <value>The type 1 fingerprint.</value>
		public static FingerprintId General
		{ get { return s_GeneralId; } }
		static readonly FingerprintId s_GeneralId = new FingerprintId(s_Cache.GetOrCreateIndexFromConfigurationName(ConfigNameGeneral));

		/// <summary>
		/// Provides a <see cref="FingerprintId" /> handling the interface-related fingerprint of type 2
		/// which is independent of programming language or compiler version
		/// and is calculated by the compiler before it starts compilation.
		/// </summary>
		/// <value>The type 2 fingerprint.</value>
		public static FingerprintId Interface
		{ get { return s_InterfaceId; } }
		static readonly FingerprintId s_InterfaceId = new FingerprintId(s_Cache.GetOrCreateIndexFromConfigurationName(ConfigNameInterface));

		/// <summary>
		/// Provides a <see cref="FingerprintId" /> handling the interface-related fingerprint of type 7
		/// which is independent of programming language or compiler version
		/// and is calculated by the compiler before it starts compilation.
		/// </summary>
		/// <value>The type 7 fingerprint.</value>
		public static FingerprintId UserLibraryInterface
		{ get { return s_UserLibraryInterfaceId; } }
		/// <summary>
		/// UserLibraryInterface is not in the initial list, so this initializer appends it at index
		/// 7; CallerMemoryLayout and StructureMemoryLayout follow at 8 and 9.
		/// </summary>
		static readonly FingerprintId s_UserLibraryInterfaceId = new FingerprintId(s_Cache.GetOrCreateIndexFromConfigurationName(ConfigNameUserLibraryInterface));

		/// <summary>
		/// Provides a <see cref="FingerprintId" /> handling the code-related (raw-code) fingerprint of type 3
		/// which is independent of programming language or compiler version
		/// and is calculated by the compiler before it starts compilation.
		/// </summary>
		/// <value>The type 3 fingerprint.</value>
		public static FingerprintId Code
		{ get { return s_CodeId; } }
		static readonly FingerprintId s_CodeId = new FingerprintId(s_Cache.GetOrCreateIndexFromConfigurationName(ConfigNameCode));

		/// <summary>
		/// Provides a <see cref="FingerprintId" /> handling the code-related (code with removed comments) fingerprint of type 4
		/// which is independent of programming language or compiler version
		/// and is calculated by the compiler before it starts compilation.
		/// </summary>
		/// <value>The type 4 fingerprint.</value>
		public static FingerprintId ProgramCodeWithOutComments
		{ get { return s_ConfigNameProgramCodeWithOutComments; } }
		static readonly FingerprintId s_ConfigNameProgramCodeWithOutComments = new FingerprintId(s_Cache.GetOrCreateIndexFromConfigurationName(ConfigNameProgramCodeWithOutComments));

		/// <summary>
		/// Provides a <see cref="FingerprintId" /> handling the comments-related (raw-comments) fingerprint of type 5
		/// which is independent of programming language or compiler version
		/// and is calculated by the compiler before it starts compilation.
		/// </summary>
		/// <value>The type 5 fingerprint.</value>
		public static FingerprintId Comments
		{ get { return s_CommentsId; } }
		static readonly FingerprintId s_CommentsId = new FingerprintId(s_Cache.GetOrCreateIndexFromConfigurationName(ConfigNameComments));

		/// <summary>
		/// Provides a <see cref="FingerprintId" /> handling the general fingerprint of type 6
		/// which is independent of programming language or compiler version
		/// and is calculated by the compiler before it starts compilation.
		/// </summary>
		/// <value>The type 6 fingerprint.</value>
		public static FingerprintId Runtime
		{ get { return s_RuntimeId; } }
		static readonly FingerprintId s_RuntimeId = new FingerprintId(s_Cache.GetOrCreateIndexFromConfigurationName(ConfigNameRuntime));

		static readonly FingerprintId s_CallerMemoryLayoutId = new FingerprintId(s_Cache.GetOrCreateIndexFromConfigurationName(ConfigNameCallerMemoryLayoutSignature));
		/// <summary>
		/// Provides a <see cref="FingerprintId" /> from a configuration name.
		/// </summary>
		/// <value>The fingerprint id.</value>
		public static FingerprintId CallerMemoryLayout
		{ get { return s_CallerMemoryLayoutId; } }

		/// <summary>
		/// Provides a <see cref="FingerprintId" /> from a configuration name.
		/// </summary>
		/// <value>The fingerprint id.</value>
		public static FingerprintId StructureMemoryLayout
		{ get { return s_StructureMemoryLayoutId; } }
		static readonly FingerprintId s_StructureMemoryLayoutId = new FingerprintId(s_Cache.GetOrCreateIndexFromConfigurationName(ConfigNameStructureMemoryLayoutSignature));

		/// <summary>
		/// VersionControlInterface is already in the initial list, so this reuses index 6.
		/// </summary>
		static readonly FingerprintId s_VersionControlInterfaceId = new FingerprintId(s_Cache.GetOrCreateIndexFromConfigurationName(ConfigNameVersionControlInterface));

		/// <summary>
		/// Provides a <see cref="FingerprintId" /> handling the interface information for version control of type 8
		/// which is independent of programming language or compiler version
		/// and is calculated by the compiler before it starts compilation.
		/// </summary>
		/// <value>The type 8 fingerprint.</value>
		public static FingerprintId VersionControlInterface
		{ get { return s_VersionControlInterfaceId; } }

		/// <summary>
		/// Initializes a new instance of the <see cref="FingerprintId" /> class.
		/// </summary>
		/// <param name="fingerprintId">The fingerprint configuration name.
		/// Example: Can be the name in fingerprint history names of the PLC or well-known fingerrpints (e.g. <code>General</code>).
		/// </param>
		/// <exception cref="System.ArgumentNullException">Fingerprint name</exception>
		/// <exception cref="System.ArgumentException">The fingerprint name must not be an empty or whitespace string!</exception>
		public FingerprintId(string fingerprintId)
		{
			if (fingerprintId == null)
				throw new ArgumentNullException("fingerprintId");

			// Surrounding whitespace is dropped before the checks, so " Code " and "Code" give the
			// same id.
			fingerprintId = fingerprintId.Trim();

			if (string.IsNullOrEmpty(fingerprintId))
				throw new ArgumentException("The fingerprint name must not be an empty or whitespace string!", "fingerprintId");

			// Only strings of exactly IdLength characters are tried against the known Id* values.
			if (fingerprintId.Length == IdLength)
				fingerprintId = TranslateInternalFingerprintIdToConfigurationName(fingerprintId);

			// Names are compared ordinally, so "code" gets its own cache slot apart from Code,
			// while the Id* values match regardless of case. A name not seen before is appended to
			// the cache.
			m_FingerprintIndex = FingerprintCacheIndexOffset + s_Cache.GetOrCreateIndexFromConfigurationName(fingerprintId);
		}

		/// <summary>
		/// Prevents a default instance of the <see cref="FingerprintId"/> class.
		/// </summary>
		/// <param name="cacheIndex">The cache index.</param>
		/// <exception cref="System.ArgumentException">It is not acceptable that the newly created fingerprint equals the default-one (the struct does contain a single value only that is the index to a table; the default-value must not be used as table-index)!</exception>
		private FingerprintId(int cacheIndex)
		{
			m_FingerprintIndex = FingerprintCacheIndexOffset + cacheIndex;
			// GetOrCreateIndexFromConfigurationName never returns a negative index, so only a
			// cacheIndex of -1 would make this equal the default's 0.
			if (m_FingerprintIndex == new FingerprintId().m_FingerprintIndex)
				throw new ArgumentException("It is not acceptable that the newly created fingerprint equals the default-one (the struct does contain a single value only that is the index to a table; the default-value must not be used as table-index)!", "cacheIndex");
		}

		/// <summary>
		/// Determines whether the specified <see cref="FingerprintId" />, is equal to this instance.
		/// </summary>
		/// <param name="other">The other.</param>
		/// <returns>
		///   <c>true</c> if the specified <see cref="FingerprintId" /> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		public bool Equals(FingerprintId other)
		{
			// comparing the cache indexes is enough, because equal configuration names
			// always map to the same cache index
			return m_FingerprintIndex == other.m_FingerprintIndex;
		}

		/// <summary>
		/// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
		/// </summary>
		/// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
		/// <returns>
		///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		public override bool Equals(object obj)
		{
			if (!(obj is FingerprintId))
				return false;

			return Equals((FingerprintId)obj);
		}

		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		/// <returns>
		/// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
		/// </returns>
		public override int GetHashCode()
		{
			// Both terms depend only on m_FingerprintIndex, so equal ids hash equally. The
			// products exceed the int range and wrap, which relies on unchecked arithmetic.
			int hashCode = 1171809995;
			hashCode = (hashCode * -1521134295) + base.GetHashCode();
			hashCode = (hashCode * -1521134295) + m_FingerprintIndex.GetHashCode();

			return hashCode;
		}


		/// <summary>
		/// Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String" /> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			// For default(FingerprintId) this passes -1, and GetConfigurationName throws
			// InvalidOperationException.
			return s_Cache.GetConfigurationName(m_FingerprintIndex - FingerprintCacheIndexOffset);
		}

		/// <summary>
		/// Implements the operator ==.
		/// </summary>
		/// <param name="id1">The first id.</param>
		/// <param name="id2">The second id.</param>
		/// <returns>The result of the operator.</returns>
		public static bool operator ==(FingerprintId id1, FingerprintId id2)
		{
			return id1.Equals(id2);
		}

		/// <summary>
		/// Implements the operator !=.
		/// </summary>
		/// <param name="id1">The first id.</param>
		/// <param name="id2">The second id.</param>
		/// <returns>The result of the operator.</returns>
		public static bool operator !=(FingerprintId id1, FingerprintId id2)
		{
			return !id1.Equals(id2);
		}

		/// <summary>
		/// Gets the configuration name.
		/// </summary>
		/// <param name="fingerprintId">The id.</param>
		/// <returns></returns>
		public static string GetConfigurationName(FingerprintId fingerprintId)
		{
			return s_Cache.GetConfigurationName(fingerprintId.m_FingerprintIndex - FingerprintCacheIndexOffset);
		}

		/// <summary>
		/// Gets the configuration naimes of the fingerprint identifiers.
		/// </summary>
		/// <param name="fingerprintIds">The fingerprint ids.</param>
		/// <param name="separatorString">A string to separate the entries.</param>
		/// <returns>Separated string of configuration names.</returns>
		public static string GetConfigurationNames(IEnumerable<FingerprintId> fingerprintIds, string separatorString = "; ")
		{
			// A null sequence and an empty one both give null. Example: General and Code with the
			// default separator give "General; Code".
			if (fingerprintIds == null)
				return null;

			string result = null;

			// A null separator falls back to "; " instead of joining the names directly.
			if (separatorString == null)
				separatorString = "; ";

			foreach (var id in fingerprintIds)
			{
				if (result == null)
					result = GetConfigurationName(id);
				else
					result = result + separatorString + GetConfigurationName(id);
			}

			return result;
		}

		/// <summary>
		/// Serialization uses this name, not m_FingerprintIndex, whose value depends on the order
		/// in which names reached the cache.
		/// </summary>
		internal string ConfigurationName
		{ get { return s_Cache.GetConfigurationName(m_FingerprintIndex - FingerprintCacheIndexOffset); } }

		/// <summary>
		/// Gets the serializable identifier.
		///	</summary>
		/// <value>The serializable identifier.</value>
		internal string SerializableId
		{ get { return this.ConfigurationName; } }

		/// <summary>
		/// Translates a well-known internal fingerprint id to its configuration name.
		/// </summary>
		/// <param name="fingerprintId">The internal fingerprint id.</param>
		/// <returns>The configuration name, or the given id if it is not a well-known one.</returns>
		private static string TranslateInternalFingerprintIdToConfigurationName(string fingerprintId)
		{
			// This comparison ignores case, unlike the ordinal name lookup in the cache.
			if (fingerprintId.Equals(IdGeneral, StringComparison.InvariantCultureIgnoreCase))
				return ConfigNameGeneral;

			if (fingerprintId.Equals(IdInterface, StringComparison.InvariantCultureIgnoreCase))
				return ConfigNameInterface;

			if (fingerprintId.Equals(IdCode, StringComparison.InvariantCultureIgnoreCase))
				return ConfigNameCode;

			if (fingerprintId.Equals(IdComments, StringComparison.InvariantCultureIgnoreCase))
				return ConfigNameComments;

			// Any other string of IdLength characters is returned unchanged and then treated as a
			// configuration name.
			return fingerprintId;
		}

		#region Claas FingerprintIdCache
		/// <summary>
		/// Append-only table that maps configuration names to indices. Entries are never removed,
		/// so an index stays valid for the life of the process.
		/// </summary>
		class FingerprintIdCache
		{
			// 50 at the moment enough
			private const int c_MaxCacheCount = 50;

			private readonly string[] m_EntryNames;
			private readonly int[] m_EntryHashes;
			private int m_EntryCount;

			/// <summary>
			/// Initializes a new instance of the <see cref="FingerprintIdCache"/> class.
			/// </summary>
			/// <param name="initialEntries">The initial entries.</param>
			public FingerprintIdCache(IEnumerable<string> initialEntries = null)
			{
				// Fixed capacity of c_MaxCacheCount slots with no growth; storing a name past the
				// last slot throws IndexOutOfRangeException.
				m_EntryNames = new string[c_MaxCacheCount];
				m_EntryHashes = new int[c_MaxCacheCount];

				// Duplicates in the initial list are dropped first, so each name takes a single
				// slot.
				m_EntryCount = initialEntries == null ? 0
					: AddPredefinedEntries(initialEntries.Distinct(StringComparer.Ordinal), ref m_EntryNames, ref m_EntryHashes);
			}

			/// <summary>
			/// Gets the configuration name.
			/// </summary>
			/// <param name="indexOfElement">The index of element.</param>
			/// <returns>Configuration name retrieved or <c>NULL</c>.</returns>
			/// <exception cref="System.InvalidOperationException">
			/// The index of the element is below the expected minimum value!
			/// or
			/// The index of the element is beyond the contained element count!
			/// </exception>
			public string GetConfigurationName(int indexOfElement)
			{
				if (indexOfElement < 0)
					throw new InvalidOperationException(@"The index of the element is below the expected minimum value!");

				if (indexOfElement >= m_EntryCount)
					throw new InvalidOperationException(@"The index of the element is beyond the contained element count!");

				return m_EntryNames[indexOfElement];
			}

			/// <summary>
			/// Gets the or create index from configuration name.
			/// </summary>
			/// <param name="configurationName">Name of the configuration.</param>
			/// <returns>The index of the element.</returns>
			public int GetOrCreateIndexFromConfigurationName(string configurationName)
			{
				// The stored hash is a cheap filter, and the ordinal comparison settles hash
				// collisions. A null name throws NullReferenceException here.
				var hashValue = configurationName.GetHashCode();
				lock (m_EntryNames)
				{
					for (int i = 0; i < m_EntryCount; i++)
					{
						// the hashes must equal and the names must match

						if (m_EntryHashes[i] == hashValue && m_EntryNames[i].Equals(configurationName, StringComparison.Ordinal))
							return i;
					}

					// if here, we must add the item to the table

					m_EntryNames[m_EntryCount] = configurationName;
					m_EntryHashes[m_EntryCount] = hashValue;

					// Returns the slot just written and then advances the count, so the new index is
					// the old m_EntryCount.
					return m_EntryCount++; // give the actual value and increment
				}
			}


			private static int AddPredefinedEntries(IEnumerable<string> initialEntries, ref string[] entryNames, ref int[] entryHashes)
			{
				if (entryNames == null)
					throw new ArgumentNullException("entryNames");

				if (entryHashes == null)
					throw new ArgumentNullException("entryHashes");

				if (entryNames.Length != entryHashes.Length)
					throw new ArgumentException("Both arrays must be of the same length!");

				// A non-null first slot means the arrays were already filled.
				if (entryNames[0] != null)
					throw new ArgumentException("The list already contains elements!");
				var count = 0;

				foreach (var configurationName in initialEntries)
				{
					// Null, empty and whitespace names are rejected, in line with what the public
					// FingerprintId constructor accepts after trimming.
					if (string.IsNullOrWhiteSpace(configurationName))
						throw new InvalidOperationException();

					// Hash and name are stored at the same index, as
					// GetOrCreateIndexFromConfigurationName expects.
					entryHashes[count] = configurationName.GetHashCode();
					entryNames[count] = configurationName;
					++count;
				}
				return count;
			}
		}
		#endregion
	}
}
