using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.PLInternal.Library;
using Siemens.Welrator.Lang.UserLibrary.DOL;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Carries library-type link information through export, import, Openness import and upload.
    /// The Check methods return true when they produced messages, not when the check passed, so a
    /// true result means there is something to report. They write under the given parent message
    /// cell of the feedback context. DiscardLibraryTypeVersionBeforeRelinkInstance is meant to run
    /// before RelinkInstanceWithLibraryTypeVersion for the same dependency instantiation mode.
    /// TryLinkUploadedObjectsToLibraryUserElement returns a result object and does not throw when
    /// linking fails. ImportLibraryTypeInformationForOpenness returns false on failure.
    /// </summary>
    public interface ILibraryTypeHelperExpImportUpDownloadFacade
    {
        /// <summary>
        /// Exports library type information.
        /// </summary>
        /// <param name="exportMode">The export mode.</param>
        /// <param name="instanceCoreObject">The instance core object.</param>
        /// <param name="xmlWriter">The XML writer.</param>
        void ExportLibraryTypeInformation(ExportMode exportMode, ICoreObject instanceCoreObject,
                                                         XmlWriter xmlWriter);


        /// <summary>
        /// Exports library type information in library.
        /// </summary>
        /// <param name="visiblePartCoreObject">The visible part core object.</param>
        /// <param name="xmlWriter">The XML writer.</param>
        void ExportLibraryTypeInformationInLibrary(ICoreObject visiblePartCoreObject,
                                                                      XmlWriter xmlWriter);

        /// <summary>
        /// Imports the library type information.
        /// </summary>
        /// <param name="xmlReader">The XML reader.</param>
        /// <param name="coreObject">The core object.</param>
        void ImportLibraryTypeInformation(XmlReader xmlReader, ICoreObject coreObject);

        /// <summary>
        /// Imports the library type information for openness.
        /// </summary>
        /// <param name="instanceCoreObject">The instance core object.</param>
        /// <param name="xmlReader">The XML reader.</param>
        /// <param name="dependencyInstantiationMode">The dependency instantiation mode.</param>
        /// <param name="feedbackContext">The feedback context.</param>
        /// <param name="parentMessageCell">The parent message cell.</param>
        /// <returns>True if Success, otherwise false</returns>
        bool ImportLibraryTypeInformationForOpenness(ICoreObject instanceCoreObject,
                                                                    XmlReader xmlReader,
                                                                    DependencyInstantiationMode dependencyInstantiationMode,
                                                                    IFeedbackContext feedbackContext,
                                                                    IMessageCell parentMessageCell);


        /// <summary>
        /// Tries the link uploaded objects to library user element.
        /// </summary>
        /// <param name="uploadedObjects">The uploaded objects.</param>
        /// <param name="workingContext">The working context.</param>
        /// <param name="feedbackContext">The feedback context.</param>
        /// <param name="parentMessageCell">The parent message cell.</param>
        /// <returns></returns>
        ILinkLibraryTypeToUploadedBlocksResult TryLinkUploadedObjectsToLibraryUserElement(
            IList<ICoreObject> uploadedObjects,
            IWorkingContext workingContext,
            IFeedbackContext feedbackContext,
            IMessageCell parentMessageCell);


        /// <summary>
        /// Checks the relink with library type version.
        /// </summary>
        /// <param name="instanceCoreObject">The instance core object.</param>
        /// <param name="feedbackContext">The feedback context.</param>
        /// <param name="parentMessageCell">The parent message cell.</param>
        /// <returns>True if there are messages</returns>
        bool CheckRelinkWithLibraryTypeVersion(ICoreObject instanceCoreObject,
                                                              IFeedbackContext feedbackContext, IMessageCell parentMessageCell);


        /// <summary>
        /// Checks the relink with library type version.
        /// </summary>
        /// <param name="coreXmlBlob">The core XML BLOB.</param>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="instanceName">Name of the instance.</param>
        /// <param name="feedbackContext">The feedback context.</param>
        /// <param name="parentMessageCell">The parent message cell.</param>
        /// <returns>True if there are messages</returns>
        bool CheckRelinkWithLibraryTypeVersion(
            CoreXmlBlob coreXmlBlob, ICoreObject controllerTarget, string instanceName, IFeedbackContext feedbackContext,
            IMessageCell parentMessageCell);


        /// <summary>
        /// Relinks the instance with library type version.
        /// </summary>
        /// <param name="instanceCoreObject">The instance core object.</param>
        /// <param name="dependencyInstantiationMode">The dependency instantiation mode.</param>
        /// <param name="feedbackContext">The feedback context.</param>
        /// <param name="parentMessageCell">The parent message cell.</param>
        /// <returns></returns>
        bool RelinkInstanceWithLibraryTypeVersion(ICoreObject instanceCoreObject, 
            DependencyInstantiationMode dependencyInstantiationMode,
            IFeedbackContext feedbackContext,
            IMessageCell parentMessageCell);

        /// <summary>
        /// Discards the library type version before relink instance.
        /// </summary>
        /// <param name="versionObject">The version object.</param>
        /// <param name="dependencyInstantiationMode">The dependency instantiation mode.</param>
        void DiscardLibraryTypeVersionBeforeRelinkInstance(IVersionObject versionObject,
                                                            DependencyInstantiationMode
                                                            dependencyInstantiationMode);

    }
}
