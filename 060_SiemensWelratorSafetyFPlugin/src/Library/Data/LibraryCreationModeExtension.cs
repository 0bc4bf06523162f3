/*
 * Maps a working context to a library creation mode: TestMode when the toolbox facade reports the
 * context as under test, otherwise DevelopmentMode.
 */
#region

using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

#endregion

namespace Siemens.Welrator.Safety.FPlugin.Library.Data
{
    internal static class LibraryCreationModeExtension
    {
        internal static LibraryCreationMode GetLibraryCreationMode(this IWorkingContext workingContext)
        {
            if (WorkingContextExtensionFacade.Instance.IsUnderTest(workingContext))
            {
                return LibraryCreationMode.TestMode;
            }
            return LibraryCreationMode.DevelopmentMode;
        }
    }
}
