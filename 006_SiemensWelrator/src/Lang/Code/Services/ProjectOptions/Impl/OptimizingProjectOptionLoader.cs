using System;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Code.Services.ProjectOptions.Impl
{
	/// <summary>
	/// Loads project options like its base class but drops entries that should not be restored. An
	/// entry is skipped unless the runtime types of both its context and its value carry the
	/// Serializable attribute, and an ObjectIdContext entry is skipped when its object cannot be
	/// found in the core context or is deleted, being deleted or marked as IsTRef.
	/// </summary>
	internal class OptimizingProjectOptionLoader : ProjectOptionLoader
	{
		private readonly ICoreContext m_CoreContext;

		public OptimizingProjectOptionLoader(ICoreContext coreContext, IProjectOptionStorage storage, IProjectOptionPersistence persistence) : base(storage, persistence)
		{
			m_CoreContext = coreContext ?? throw new ArgumentNullException(nameof(coreContext));
		}
		
		/// <inheritdoc />
		protected override void ProcessOption(ProjectOptionEntry entry)
		{
			if (!IsSerializable(entry.Context) || !IsSerializable(entry.Value))
			{
				return;
			}

			if (entry.Context is ObjectIdContext idContext && IsOutdated(idContext.Id))
			{
				return;
			}

			base.ProcessOption(entry);
		}

		private bool IsSerializable(object obj)
		{
			var type = obj.GetType();
			// Only the attribute on the exact runtime type counts, because inherit is false.
			return type.IsDefined(typeof(SerializableAttribute), false);
		}

		private bool IsOutdated(ObjectId id)
		{
			// An id with no live object counts as outdated, so options for removed objects are not
			// put back into storage.
			var coreObject = m_CoreContext.LookupInstance(id);
			if (coreObject == null || coreObject.IsDeleted || coreObject.IsDeleting || coreObject.IsTRef)
			{
				return true;
			}

			return false;
		}
	}
}
