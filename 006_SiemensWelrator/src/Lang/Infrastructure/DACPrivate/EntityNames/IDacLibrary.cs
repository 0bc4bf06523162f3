/*
 * Extends the base contract with the global library root name as a MultiLanguageString and a
 * project-lib check; IDacMasterCopy and IDacVersionedType both build on it.
 */
using Siemens.Automation.Basics;
namespace Siemens.Welrator.Lang.Infrastructure.DACPrivate.EntityNames
{
    internal interface IDacLibrary : IDacEntityNameProvider
    {
        MultiLanguageString GetNameOfGlobalLibraryRoot();

        bool IsInProjectLib();
    }
}
