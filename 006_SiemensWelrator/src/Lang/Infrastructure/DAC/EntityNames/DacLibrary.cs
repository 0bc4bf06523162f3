/*
 * Abstract base for library entity-name providers that reads the root object stored under the key
 * "Library" in the core object's context. It reports either that root's name or whether the root
 * is a project library.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Ecad;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using IDacLibrary = Siemens.Welrator.Lang.Infrastructure.DACPrivate.EntityNames.IDacLibrary;

namespace Siemens.Welrator.Lang.Infrastructure.DAC.EntityNames
{
    abstract class DacLibrary : DacEntityNameProvider, IDacLibrary
    {
        protected DacLibrary(
            ICoreObject coreObject,
            IIecplFacade iecplFacade,
            ICoreExtensionFacade coreExtensionFacade)
            : base(coreObject, iecplFacade, coreExtensionFacade)
        {
        }

        public MultiLanguageString GetNameOfGlobalLibraryRoot()
        {
            ICoreObject libraryRootObject = CoreObject?.Context?.RootObjects["Library"];
            return libraryRootObject?.GetCoreAttributes().Name;
        }

        public bool IsInProjectLib()
        {
            // CoreObject is dereferenced directly here. Only a null Context is tolerated, and it
            // reaches IsProjectLib as null, which gives false.
            var libraryRootObject = CoreObject.Context?.RootObjects["Library"];
            return IsProjectLib(libraryRootObject);
        }

        /// <summary>
        /// A null root or a missing ICoreLibAttributes set makes the comparison fail. The result is
        /// true only when LibraryType is Project.
        /// </summary>
        private static bool IsProjectLib(ICoreObject libraryRootObject)
        {
            var isProjectLib = false;

            var libAttributes = (ICoreLibAttributes)libraryRootObject?.GetAttributeSet(typeof(ICoreLibAttributes), false);
            if (libAttributes?.LibraryType == CoreLibraryRootType.Project)
            {
                isProjectLib = true;
            }

            return isProjectLib;
        }
    }
}
