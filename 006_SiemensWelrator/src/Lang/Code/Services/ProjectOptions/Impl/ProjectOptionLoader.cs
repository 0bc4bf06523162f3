/*
 * Fills an option storage from persistence, clearing it first so that a repeated Load replaces the
 * earlier contents instead of merging with them. Each loaded entry passes through the virtual
 * ProcessOption, which by default stores it as is and which subclasses override to filter entries.
 */
using System;

namespace Siemens.Welrator.Lang.Code.Services.ProjectOptions.Impl
{
	internal class ProjectOptionLoader : IProjectOptionLoader
	{
		private readonly IProjectOptionStorage m_Storage;
		
		private readonly IProjectOptionPersistence m_Persistence;

		public ProjectOptionLoader(IProjectOptionStorage storage, IProjectOptionPersistence persistence)
		{
			m_Storage = storage ?? throw new ArgumentNullException(nameof(storage));
			m_Persistence = persistence ?? throw new ArgumentNullException(nameof(persistence));
		}

		public void Load()
		{
			m_Storage.Clear();
			var entries = m_Persistence.Load();
			foreach (var entry in entries)
			{
				ProcessOption(entry);
			}
		}

		protected virtual void ProcessOption(ProjectOptionEntry entry)
		{
			m_Storage.SetValue(entry.Key, entry.Context, entry.Value);
		}
	}
}
