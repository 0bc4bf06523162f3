using System;
using System.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Library;
using Siemens.Welrator.Hmi.Utah.Project;

namespace Siemens.Welrator.Hmi.Utah.Modules.ScreenModules
{
	/// <summary>The screen module types of a project, as they come from a type library.</summary>
	public static class ScreenModuleType
	{
		/// <summary>
		/// Imports the library's objects into the project's folder of screen module types (the system
		/// folder of their manager); an object of a name that is taken gets a new name.
		/// </summary>
		public static void ImportTypeFromLibrary(IHmiProject project, ILibrary library)
		{
			IManagerHost managerHost = project?.ProjectContext?.GetService(typeof(IManagerHost)) as IManagerHost;
			HmiObjectManager typeManager = managerHost?[TypeResolver.ScreenModuleType] as HmiObjectManager;
			IHmiFolder typeFolder = typeManager?.GetDefaultSystemFolder(project) as IHmiFolder;
			if (typeFolder == null || library == null || library.Categories == null)
			{
				return;
			}
			foreach (ILibraryCategory category in library.Categories)
			{
				foreach (ILibraryObject libraryObject in category.LibraryObjects ?? new ArrayList())
				{
					libraryObject.PasteObjects(typeFolder, false, CopyModes.CopySpecial, CopyModes.CopySpecial);
				}
			}
		}
	}
}
