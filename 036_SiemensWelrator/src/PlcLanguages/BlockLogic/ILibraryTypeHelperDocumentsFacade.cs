using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Looks up the documents attached to library type instances, either in the released state or
    /// the in-work state of a controller target. TryFindDocument follows the Try pattern: the out
    /// document is only meaningful when it returns true. DoesDocumentWithProvidedNameExists checks
    /// a document name against one instance, so a caller can use it to prevent duplicate document
    /// names before adding one.
    /// </summary>
    public interface ILibraryTypeHelperDocumentsFacade
    {
        /// <summary>
        /// Tries the find document.
        /// </summary>
        /// <param name="workingContext">The working context.</param>
        /// <param name="documentInstanceCoreobject">The document instance coreobject.</param>
        /// <param name="document">The document.</param>
        /// <returns></returns>
        bool TryFindDocument(IWorkingContext workingContext, ICoreObject documentInstanceCoreobject,
                                                out SplDocument document);


        /// <summary>
        /// Gets all released document instance core objects inside context.
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <returns></returns>
        ICoreObjectCollection GetAllReleasedDocumentInstanceCoreObjectsInsideContext(ICoreObject controllerTarget);


        /// <summary>
        /// Determines whether [is document with provided name exists] [the specified instance core object].
        /// </summary>
        /// <param name="instanceCoreObject">The instance core object.</param>
        /// <param name="providedDocumentName">Name of the provided document.</param>
        /// <returns>
        ///   <c>true</c> if [is document with provided name exists] [the specified instance core object]; otherwise, <c>false</c>.
        /// </returns>
        bool DoesDocumentWithProvidedNameExists(ICoreObject instanceCoreObject,
                                                               string providedDocumentName);

        /// <summary>
        /// Gets all in work document instance core objects inside specific context.
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <returns></returns>
        ICoreObjectCollection GetAllInWorkDocumentInstanceCoreObjectsInsideSpecificContext(ICoreObject controllerTarget);
    }
}
