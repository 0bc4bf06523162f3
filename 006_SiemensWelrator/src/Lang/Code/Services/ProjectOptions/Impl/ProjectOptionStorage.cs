/*
 * Keeps option values in memory, keyed by the pair of option key and context, and rejects a null
 * or empty key and a null context on every access. Enumeration produces a fresh ProjectOptionEntry
 * for each stored pair each time, which is how the writer and persistence receive the current
 * contents.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;

namespace Siemens.Welrator.Lang.Code.Services.ProjectOptions.Impl
{
	internal class ProjectOptionStorage : IProjectOptionStorage
	{
		private readonly IDictionary<StorageKey, object> m_Storage = new PEDictionary<StorageKey, object>();
		
		internal ProjectOptionStorage()
		{
		}
		
		/// <summary>
		/// Composite dictionary key: two keys are equal when their option strings are equal and
		/// their contexts are equal by the context's own Equals. For example, two separate
		/// ObjectIdContext instances with the same Id address the same entry.
		/// </summary>
		private class StorageKey
		{
			public string Option { get; }
			public object Context { get; }

			public StorageKey(string optionKey, object context)
			{
				if (optionKey == null)
				{
					throw new ArgumentNullException(nameof(optionKey));
				}
				if (string.IsNullOrEmpty(optionKey))
				{
					throw new ArgumentException(@"Value must not be empty.", nameof(optionKey));
				}

				Option = optionKey;
				Context = context ?? throw new ArgumentNullException(nameof(context));
			}

			public override bool Equals(object obj)
			{
				var other = obj as StorageKey;
				return other != null && Equals(other);
			}

			public override int GetHashCode()
			{
				unchecked
				{
					// The multiply-and-xor combination may overflow, and unchecked lets it wrap
					// instead of throwing.
					return (Option.GetHashCode() * 397) ^ Context.GetHashCode();
				}
			}

			public override string ToString()
			{
				return $"{Option}, {Context}";
			}
			private bool Equals(StorageKey other)
			{
				return Equals(Option, other.Option) && Equals(Context, other.Context);
			}
		}

		/// <inheritdoc/>
		public void SetValue(string key, object context, object value)
		{
			if (key == null)
			{
				throw new ArgumentNullException(nameof(key));
			}

			if (string.IsNullOrEmpty(key))
			{
				throw new ArgumentException(@"Parameter must not be empty.", nameof(key));
			}

			if (context == null)
			{
				throw new ArgumentNullException(nameof(context));
			}

			// The indexer adds a new pair or replaces the value of an existing equal key.
			m_Storage[new StorageKey(key, context)] = value;
		}

		/// <inheritdoc/>
		public bool TryGetValue(string key, object context, out object value)
		{
			if (key == null)
			{
				throw new ArgumentNullException(nameof(key));
			}

			if (string.IsNullOrEmpty(key))
			{
				throw new ArgumentException(@"Parameter must not be empty.", nameof(key));
			}

			if (context == null)
			{
				throw new ArgumentNullException(nameof(context));
			}

			return m_Storage.TryGetValue(new StorageKey(key, context), out value);
		}

		/// <inheritdoc/>
		public void Remove(string key, object context)
		{
			if (key == null)
			{
				throw new ArgumentNullException(nameof(key));
			}

			if (string.IsNullOrEmpty(key))
			{
				throw new ArgumentException(@"Parameter must not be empty.", nameof(key));
			}

			if (context == null)
			{
				throw new ArgumentNullException(nameof(context));
			}

			m_Storage.Remove(new StorageKey(key, context));
		}

		/// <inheritdoc/>
		public void Clear()
		{
			m_Storage.Clear();
		}

		/// <inheritdoc/>
		public IEnumerator<ProjectOptionEntry> GetEnumerator()
		{
			foreach (var pair in m_Storage)
			{
				// Entries are created lazily, one per pair, while the caller iterates.
				yield return new ProjectOptionEntry(pair.Key.Option, pair.Key.Context, pair.Value);
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
