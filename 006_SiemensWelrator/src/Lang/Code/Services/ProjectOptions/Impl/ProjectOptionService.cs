/*
 * Exposes typed get, set, try-get and remove operations on project options. Each call checks the
 * option key and context, then delegates to an untyped storage; loading and saving are handed to a
 * separate loader and writer. A stored value is returned only when it is of the requested type.
 * The nested Dlc proxy builds the real service through ProjectOptionFactory, loads it inside
 * CreateImplementation before returning it, and persists it before detaching.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Code.Services.ProjectOptions.Impl
{
	/// <summary>
	/// Default implementation of the <see cref="IProjectOptionService"/> interface.
	/// </summary>
	internal class ProjectOptionService : IProjectOptionService
	{
		/// <summary>
		/// The <see cref="Storage"/> for holding the options items.
		/// </summary>
		private readonly IProjectOptionStorage m_Storage;
		
		/// <summary>
		/// The loader of the options.
		/// </summary>
		private readonly IProjectOptionLoader m_Loader;

		/// <summary>
		/// Writes the storage contents back on Persist.
		/// </summary>
		private readonly IProjectOptionWriter m_Writer;

		internal ProjectOptionService(IProjectOptionStorage storage, IProjectOptionLoader loader, IProjectOptionWriter writer)
		{
			m_Storage = storage ?? throw new ArgumentNullException(nameof(storage));
			m_Loader = loader ?? throw new ArgumentNullException(nameof(loader));
			m_Writer = writer ?? throw new ArgumentNullException(nameof(writer));
		}
		
		/// <inheritdoc/>
		public T GetValue<T>(ProjectOption<T> option, object context)
		{
			if (option == null)
			{
				throw new ArgumentNullException(nameof(option));
			}

			if (string.IsNullOrEmpty(option.Key))
			{
				throw new ArgumentException("Key must not be empty.", nameof(option));
			}

			if (context == null)
			{
				throw new ArgumentNullException(nameof(context));
			}

			// A missing value and a value of another type both give default(T), so a caller cannot
			// tell these cases apart; TryGetValue can.
			return this.TryGetValue(option, context, out T value) ? value : default;
		}

		/// <inheritdoc/>
		public void SetValue<T>(ProjectOption<T> option, object context, T value)
		{
			if (option == null)
			{
				throw new ArgumentNullException(nameof(option));
			}
			
			if (string.IsNullOrEmpty(option.Key))
			{
				throw new ArgumentException("Key must not be empty.", nameof(option));
			}

			if (context == null)
			{
				throw new ArgumentNullException(nameof(context));
			}
			
			// No type check happens here; the value replaces any earlier one stored for the same
			// key and context.
			m_Storage.SetValue(option.Key, context, value);
		}

		/// <inheritdoc/>
		public bool TryGetValue<T>(ProjectOption<T> option, object context, out T value)
		{
			if (option == null)
			{
				throw new ArgumentNullException(nameof(option));
			}
			
			if (string.IsNullOrEmpty(option.Key))
			{
				throw new ArgumentException("Key must not be empty.", nameof(option));
			}

			if (context == null)
			{
				throw new ArgumentNullException(nameof(context));
			}
			
			// The stored object must be of type T. For example, a stored bool true read through a
			// ProjectOption<int> fails and yields 0, and a stored null never matches.
			if (m_Storage.TryGetValue(option.Key, context, out var rawValue) && rawValue is T rawValueOfType)
			{
				return TryGetResult.Success(rawValueOfType, out value);
			}

			return TryGetResult.Failure(out value);
		}

		/// <inheritdoc/>
		public void Remove<T>(ProjectOption<T> option, object context)
		{
			if (option == null)
			{
				throw new ArgumentNullException(nameof(option));
			}
			
			if (string.IsNullOrEmpty(option.Key))
			{
				throw new ArgumentException("Key must not be empty.", nameof(option));
			}

			if (context == null)
			{
				throw new ArgumentNullException(nameof(context));
			}

			m_Storage.Remove(option.Key, context);
		}

		public void Initialize()
		{
			// Replaces the storage contents with what the loader reads.
			m_Loader.Load();
		}

		public void Persist()
		{
			m_Writer.Write();
		}

		private class Dlc : ProxyDlcBase<ProjectOptionService>, IProjectOptionService
		{
			/// <inheritdoc />
			protected override ProjectOptionService CreateImplementation()
			{
				// The service is loaded before it is handed out, so options already saved are
				// visible to the first call.
				var projectOptionService = ProjectOptionFactory.Create(WorkingContext);
				projectOptionService.Initialize();
				return projectOptionService;
			}

			/// <inheritdoc />
			protected override void PreDetach()
			{
				// Options are written before the base detach runs, while the implementation is
				// still available.
				Implementation.Persist();
				base.PreDetach();
			}

			/// <inheritdoc />
			T IProjectOptionService.GetValue<T>(ProjectOption<T> option, object context)
			{
				return Implementation.GetValue(option, context);
			}

			/// <inheritdoc />
			void IProjectOptionService.SetValue<T>(ProjectOption<T> option, object context, T value)
			{
				Implementation.SetValue(option, context, value);
			}

			/// <inheritdoc />
			bool IProjectOptionService.TryGetValue<T>(ProjectOption<T> option, object context, out T value)
			{
				return Implementation.TryGetValue(option, context, out value);
			}

			/// <inheritdoc />
			void IProjectOptionService.Remove<T>(ProjectOption<T> option, object context)
			{
				Implementation.Remove(option, context);
			}
		}
	}
}
