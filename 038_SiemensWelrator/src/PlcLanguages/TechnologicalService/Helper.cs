using System;
using System.Reflection;
using System.Resources;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.FileService;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;

namespace Siemens.Welrator.PlcLanguages.TechnologicalService
{
    /// <summary>
    /// Shared pieces of the technological service and its add-new-object dialog: the feedback
    /// context, the target family of the parent, the state of the installation, resource texts.
    /// </summary>
    internal static class Helper
    {
        /// <summary>The folder of the installation that holds the button files of the dialog.</summary>
        internal const string AddNewTOFolder = @"Data\IECPL\PLTOSupport\AddNewTO\";

        /// <summary>
        /// The default context of the feedback service of the working context; null where the
        /// service can't be loaded.
        /// </summary>
        internal static IFeedbackContext CreateFeedbackService(IWorkingContext workingContext)
        {
            var feedbackService = workingContext?.DlcManager.Load("Siemens.Automation.CommonServices.FeedbackService") as IFeedbackService;
            return feedbackService?.DefaultContext;
        }

        /// <summary>
        /// The controller target family of the parent's PLC object (as the button files name it);
        /// empty where the parent belongs to none.
        /// </summary>
        internal static string GetControllerTargetFamily(ICoreObject parent)
        {
            return parent?.GetIECPLObject()?.ControllerTargetFamily ?? String.Empty;
        }

        /// <summary>
        /// Empty where new technological objects can be added under the parent; otherwise the text
        /// that says why not: the button files of the dialog are not installed. (Buttons of other
        /// target families are left out when the files are read.)
        /// </summary>
        internal static string GetEnvironmentStatus(ICoreObject parent)
        {
            FilePath buttonXmlDir = FilePath.CreateFilePath(FileServiceStrategy.Installation, AddNewTOFolder);
            if (!FileServiceFacade.FileService.ExistsDirectory(buttonXmlDir))
            {
                return Resource.MsgNoToInstall;
            }

            return String.Empty;
        }

        /// <summary>
        /// The text of the resource <paramref name="resourceId"/> in the resources
        /// <paramref name="resourceName"/> of the assembly <paramref name="resourceAssembly"/>; the
        /// id itself where the resource is not found.
        /// </summary>
        internal static string GetStringFromResource(string resourceId, string resourceName, string resourceAssembly)
        {
            try
            {
                var resourceManager = new ResourceManager(resourceName, Assembly.Load(resourceAssembly));
                return resourceManager.GetString(resourceId) ?? resourceId;
            }
            catch (Exception exception) when (exception is System.IO.IOException || exception is MissingManifestResourceException
                                              || exception is ArgumentException || exception is BadImageFormatException)
            {
                return resourceId;
            }
        }

        /// <summary>
        /// The version (major.minor) of the system library element the technological object is an
        /// instance of; empty where it derives from none.
        /// </summary>
        internal static string GetTOVersionFromLibrary(this ICoreObject technologicalObject)
        {
            return PLCLibraryUtilities.GetVersionNo(technologicalObject, withSubMinor: false);
        }

        /// <summary>
        /// The name of the system library element the technological object is an instance of (the
        /// element behind a proxy); null where it derives from none.
        /// </summary>
        internal static string GetTypename(this ICoreObject technologicalObject)
        {
            PLCLibraryUtilities.GetLibraryTypeGuidInformations(technologicalObject, out _, out _, out ICoreObject libraryElement);
            return libraryElement?.GetName();
        }
    }
}
