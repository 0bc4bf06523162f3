using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Automation.ObjectFrame;
namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities
{
    /// <summary>
    /// Some functionality is extraced from Backup Compiler code to reduce blocklayer dependencies. 
    /// This interface delivers functionality from Backup Compiler code needed for a more extensive IdentManager logic.
    /// </summary>
    public interface IBlockCompilerExtractionInterface : IParseConstants, ILocationNavigatorFactoryProvider
    {
        /// <summary>
        /// Create Add Info Manager based on local plc info via block local extension through extraction from backup compiler code.
        /// </summary>
        /// <param name="block">block</param>
        /// <returns>Add Info Manager based on local plc info</returns>
        IAddInfoManagerInternal CreateAddInfoManager(IBlock block);

        /// <summary>
        /// Lookups the corresponding library element to an offline / Online element, by returning offlineTarget directly if it's versioned
        /// Otherwise, we try to find the corresponding versioned offline element in the libraryService.
        /// The output parameter isLibDetectionConsistent is set to false if the library could not be detected reliably. In that case, your application should show some warning to the user.
        /// </summary>
        /// <param name="libraryService">libraryService</param>
        /// <param name="onlineCoreObject">onlineCoreObject</param>
        /// <param name="offlineTarget">offlineTarget</param>
        /// <param name="isLibDetectionConsistent">isLibDetectionConsistent is set to false if the library could not be detected reliably. In that case, your application should show some warning to the user.</param>
        /// <returns>corresponding library element to an offline / Online element</returns>
        ICoreObject LookupLibraryElement(VELVOTROLibraryServiceInternal libraryService, ICoreObject onlineCoreObject, ICoreObject offlineTarget, out bool isLibDetectionConsistent);
    }
}
