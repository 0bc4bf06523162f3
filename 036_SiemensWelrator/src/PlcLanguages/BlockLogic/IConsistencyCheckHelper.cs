namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.CommonServices.Library;
    using Siemens.Automation.DomainServices.UI.CompileService;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.PLInterface.Online;
    using System.Collections.Generic;

    /// <summary>
    /// Dependency and consistency checks run during compile and library version handling.
    /// </summary>
    public interface IConsistencyCheckHelper
    {
        /// <summary>
        /// Consistency check run as part of a compile, writing to the compile output feedback.
        /// </summary>
        bool CheckConsistency_Compile(List<ICoreObject> coreObjects, ICommandProcessor commandProcessor, ICompileViewLogic compileViewLogic, IFeedbackContext compileOutputViewFeedbackContext, IFeedbackService feedbackService);

        /// <summary>
        /// Clears the messages left in the compile output context.
        /// </summary>
        void CheckConsistency_ClearFeedbackMessages(IFeedbackContext compileOutputViewFeedbackContext);

        /// <summary>
        /// Checks and eventually corrects the dependencies from the instance of a referenced object
        /// according to the instance state ('instantiation mode') and the determined version.
        /// If the required instance on the target exists or is created, it's returned in the parameter 'instance'.
        /// </summary>
        /// <param name="instantiationMode">
        /// The inttantiation mode which guides the logic whether to use an existing instance or instance state
        /// or to create anew.
        /// </param>
        /// <param name="instanceObject">The instance object, determined from a data model of a block source.</param>
        /// <param name="versionObject">
        /// The exactly version instance object for comparison, determined from an access path of a caller block
        /// with its version determination information.
        /// </param>
        /// <param name="target">The target browsable of a block which must reside on the requested target.</param>
        /// <param name="logger">Adds information to the compile log, e.g. updates and creations.</param>
        /// <param name="feedbackContext">Provides a feedback context to collect error messages.</param>
        /// <param name="messageCells">Whole path from root down to the referenced object.</param>
        /// <param name="instancesOfVersionsOnTarget">Dictionary of all known instances from external projects of the controller's root nodes (library, project library and project) up to root.</param>
        /// <returns>
        /// True, if the instance update or instance creation is completed on the target upon return
        /// and the dependency structure above is in a consistent manner. False, if problem occured and object status is not defined.
        /// </returns>
        /// <remarks>Iterates recursively along the data model tree.</remarks>
        bool CheckAndCorrectDependenciesOfInstance(DependencyInstantiationMode instantiationMode,
            IInstanceObject instanceObject, IByCopyVersionObject versionObject, IBrowsable target, IBatchLogger logger,
            IFeedbackContext feedbackContext, IList<IMessageCell> messageCells,
            IDictionary<IVersionObject, IInstanceObject> instancesOfVersionsOnTarget);

        /// <summary>
        /// Checks and eventually corrects the dependency structure of a block.
        /// The block does not have an explicit instance of the referenced deeper structure,
        /// so the dependencies with respect to the version are corrected.
        /// </summary>
        /// <param name="instanceObject">The instance object, determined from a data model of a block source.</param>
        /// <param name="versionObject">
        /// The exactly version instance object for comparison, determined from an access path of a caller block
        /// with its version determination information.
        /// </param>
        /// <param name="instancesOfVersionsOnTarget">Dictionary of all known instances from external projects of the controller's root nodes (library, project library and project) up to root.</param>
        bool CheckAndCorrectChildDependenciesOfInstance(DependencyInstantiationMode instantiationMode,
            ILogicObject instanceObject, IByCopyVersionObject versionObject, IBrowsable target, IBatchLogger logger,
            IFeedbackContext feedbackContext, IList<IMessageCell> messageCells, 
            IDictionary<IVersionObject, IInstanceObject> instancesOfVersionsOnTarget);

        /// <summary>
        /// On success relatedIdents holds the idents linked to the dependency version; the return
        /// value tells whether they were found.
        /// </summary>
        bool RetrieveIdentsOnSourceToTargetDeterminedByVersionDependencyInformation(
            IDictionary<string, IDependencyInformationContainer> versionDependencyInformation,
            ICoreObject caller, ICoreObject callee,
            System.Guid dependencyVersionGuid, out IList<TypeLibElementDependency> relatedIdents);

        /// <summary>
        /// Finds the root folder where the given version lives for this controller.
        /// </summary>
        IBrowsable DetermineRootFolderForVersion(ICoreObject controllerTarget, IVersionObject version);
    }
}
