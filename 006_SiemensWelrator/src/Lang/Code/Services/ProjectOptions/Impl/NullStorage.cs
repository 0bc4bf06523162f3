using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.Code.Services.ProjectOptions.Impl
{
	/// <summary>
	/// A storage that keeps nothing: setting, removing and clearing have no effect, lookups always
	/// fail and enumeration is always empty. It is reached through one shared instance, and callers
	/// can use it where no project is available without checking for null.
	/// </summary>
	internal class NullStorage : IProjectOptionStorage
	{
		private static NullStorage s_NullInstance;
		
		public static NullStorage Instance => LazyValue.Get(ref s_NullInstance, () => new NullStorage());
		
		private NullStorage()
		{
		}
		
		/// <inheritdoc/>
		public void SetValue(string key, object context, object value)
		{
		}

		/// <inheritdoc/>
		public bool TryGetValue(string key, object context, out object value)
		{
			// Every lookup fails, whatever key and context are passed, because no value is ever
			// kept.
			return TryGetResult.Failure(out value);
		}

		/// <inheritdoc/>
		public void Remove(string key, object context)
		{
		}

		/// <inheritdoc/>
		public void Clear()
		{
		}

		/// <inheritdoc/>
		public IEnumerator<ProjectOptionEntry> GetEnumerator()
		{
			return Enumerable.Empty<ProjectOptionEntry>().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
