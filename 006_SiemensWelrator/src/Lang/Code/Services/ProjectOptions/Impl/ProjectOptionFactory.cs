using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.Code.Services.ProjectOptions.Impl
{
	/// <summary>
	/// Creates and initializes <see cref="ProjectOptionService"/>s.
	/// </summary>
	internal static class ProjectOptionFactory
	{
		/// <summary>
		/// Used to identify the basic type of project in which options are opened.
		/// </summary>
		private enum ContextScope
		{
			/// <summary>
			/// Type of project could not be identified. 
			/// </summary>
			Unknown,

			/// <summary>
			/// Target project.
			/// </summary>
			Project,
			
			/// <summary>
			/// Online project.
			/// </summary>
			OnlineProject,

			/// <summary>
			/// LifeList project.
			/// </summary>
			LifeList,

			/// <summary>
			/// CardReader project.
			/// </summary>
			CardReader,

			/// <summary>
			/// Readonly/Reference project.
			/// </summary>
			ReferenceProject
		}

		/// <summary>
		/// Creates a ProjectOptionService matching the nature of the given <paramref name="workingContext"/>.
		/// </summary>
		/// <param name="workingContext">The working context the service shall be associated with.</param>
		/// <remarks>
		/// If no target project is open by the context, a dummy <see cref="ProjectOptionService"/> instance is returned that
		/// allows the client code to operate on it but all operations done through it are ignored.
		/// </remarks>
		public static ProjectOptionService Create(IWorkingContext workingContext)
		{
			// Both project scopes get real storage; every other scope gets null parts, so reads
			// miss and writes are dropped.
			if (workingContext == null)
			{
				throw new ArgumentNullException(nameof(workingContext));
			}

			var corePersistence = GetCorePersistence(workingContext);
			var coreContext = GetCoreContext(workingContext);

			// The read-only check is needed before choosing the writer, because a reference
			// project loads its options but never writes them back.
			var contextScope = GetContextScope(workingContext, corePersistence);
			if (contextScope == ContextScope.Project || contextScope == ContextScope.ReferenceProject)
			{
				var storage = new ProjectOptionStorage();
				var serializer = new ProjectOptionJsonSerializer();
				// The stream provider wraps core persistence, which this method loads as required,
				// while the core context is loaded as optional.
				var streamProvider = new ProjectOptionCompressedStreamProvider(corePersistence);
				var persistence = new ProjectOptionPersistence(serializer, streamProvider);
				var loader = CreateLoader(coreContext, storage, persistence);
				var writer = CreateWriter(contextScope, storage, persistence);
				return new ProjectOptionService(storage, loader, writer);
			}

			return new ProjectOptionService(NullStorage.Instance, NullLoader.Instance, NullWriter.Instance);
		}

		private static ContextScope GetContextScope(IWorkingContext workingContext, ICorePersistence corePersistence)
		{
			var scope = workingContext.Scope;

			// Scope strings are matched exactly; any unlisted or differently cased value falls to
			// Unknown and therefore to the null service.
			switch (scope)
			{
				case "Project":
					if (corePersistence.IsReadOnly)
					{
						return ContextScope.ReferenceProject;
					}
					return ContextScope.Project;

				case "OnlineProject":
					return ContextScope.OnlineProject;

				case "LifeList":
					return ContextScope.LifeList;

				case "CardReader":
					return ContextScope.CardReader;

				default:
					return ContextScope.Unknown;
			}
		}

		private static ICorePersistence GetCorePersistence(IWorkingContext workingContext)
		{
			return workingContext.DlcManager.LoadByDlcId<ICorePersistence>(Welrator.PlcLanguages.Utilities.DlcIds.Platform.ObjectFrame.CorePersistence, true);
		}

		private static ICoreContext GetCoreContext(IWorkingContext workingContext)
		{
			return workingContext.DlcManager.LoadByDlcId<ICoreContext>(Welrator.PlcLanguages.Utilities.DlcIds.Platform.ObjectFrame.CoreContext, false);
		}

		private static IProjectOptionLoader CreateLoader(ICoreContext coreContext, ProjectOptionStorage storage, IProjectOptionPersistence persistence)
		{
			return new OptimizingProjectOptionLoader(coreContext, storage, persistence);
		}

		/// <summary>
		/// Only a writable target project gets a real writer; read-only and reference projects keep
		/// their loaded options in memory only.
		/// </summary>
		private static IProjectOptionWriter CreateWriter(ContextScope scope, IProjectOptionStorage storage, IProjectOptionPersistence persistence)
		{
			if (scope == ContextScope.Project)
			{
				return new ProjectOptionWriter(storage, persistence);
			}
			return NullWriter.Instance;
		}
	}
}
