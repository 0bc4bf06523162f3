using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow
{
    /// <summary>
    /// Base interface to the IdentManager. Clients use either the IdentManagerExternal interface or the Internal one.
    /// Public API of the IdentManager.
    /// </summary>
    [PublicUse]
    public interface IBaseIdentManager
    {
        /// <summary>
        /// Gets the parent of the IdentManager.
        /// </summary>
        /// <value>
        /// The parent of the IdentManager.
        /// </value>
        [Obsolete("V14: Drop candidate. Please replace by using ExternalContext.ContextObject.GetIecplObject().")]
        [ReaderMode_ReadAllowed]
        object Parent { get; }

        /// <summary>
        /// Gets the external context the identmanager is normally published.
        /// </summary>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "Get_ExternalContext", UseCaseDescription = "As a client I want access to the context that was given to this IdentManager instance during loading.",
            Requirement = "IdentManager_Properties", RequirementDescription = "Provide IdentManager properties.")]
        IIdentManagerContext ExternalContext { get; }


        /// <summary>
        /// Gets the parent block, which can be an IOB 70-73, PrEOB 80, 81, PFC 90, or DataBlock.
        /// </summary>
        /// <value>
        /// The parent block.
        /// </value>
        [Obsolete("V14: Drop candidate. Please use ExternalContext.ContextObject instead.")]
        [ReaderMode_ReadAllowed]
        ICoreObject ParentBlock { get; }

        /// <summary>
        /// The controller target the idents belong to.
        /// </summary>
        ICoreObject Target { get; }
        /// <summary>
        /// Gets the count of the idents inside the IdentManager.
        /// </summary>
        /// <value>
        /// The count.
        /// </value>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "Get_Count", UseCaseDescription = "As a client I want to get the count of the IdentManager entries to check if the block contains any IdentManagers.",
            Requirement = "IdentManager_Properties", RequirementDescription = "Provide IdentManager properties.")]
        int Count { get; }

        /// <summary>
        /// Gets if the IdentManager is initialized. Initialization happens with the first register of a client to the IdentManager
        /// </summary>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "Get_IsInitialized", UseCaseDescription = "As a client I want to check if the IdentManager is currently initialized before"+
            "to check if at least one client is registered.",
            Requirement = "IdentManager_Properties", RequirementDescription = "Provide IdentManager properties.")]
        bool IsInitialized { get; }

        /// <summary>
        /// Gets whether the IdentManager is disposed
        /// </summary>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "Get_IsDisposed", UseCaseDescription = "As a client I want to check if the IdentManager is disposed to check invalid state"+
                                                                       "of IdentManager after its code block was deleted",
            Requirement = "IdentManager_Properties", RequirementDescription = "Provide IdentManager properties.")]
        bool IsDisposed { get; }

        /// <summary>
        /// Registers an application to the IdentManager.
        /// </summary>
        /// <param name="registerMode">Register mode with which the IdentManager will be initialized</param>
        /// <returns>An IdentManagerCookie that has to be disposed when the IdentManager is not needed any longer.</returns>
        [ReaderMode_CallAllowed]
        [UseCase(UseCaseName = "", UseCaseDescription = "As a client I want to register an application to the IdentManager to be able to"+
                                                        "create references for the program objects in usage.",
            Requirement = "IdentManager_Registration", RequirementDescription = "IdentManager Registration")]
        IIdentManagerCookie Register(IdentManagerRegisterMode registerMode = IdentManagerRegisterMode.EventingEnabled);

        /// <summary>
        /// Gets a specific ident by its refId.
        /// </summary>
        /// <param name="refId">The internal reference identifier.</param>
        /// <returns>the requested program object reference.</returns>
        [ReaderMode_CallAllowed]
        [UseCase(UseCaseName = "GetProgramObjectReferenceByRefId.", UseCaseDescription = "As a client I want to get a specific program object reference by refId.",
            Requirement = "Get_ProgramObjectReference", RequirementDescription = "Get ProgramObjectReference")]
        IIdent Get(int refId);

        /// <summary>
        /// <para>Adds a reference for a specific temporary program object reference by its Id to the identmanager and all depended idents as reference.</para>
        /// <para>Only needed fro temporary program object references</para>
        /// </summary>
        /// <param name="refId">The temporary reference id.</param>
        [ReaderMode_NoAllowed]
        [UseCase(UseCaseName = "AddReference_ForATempProgramObjectReferenceByRefId_AndAllDependedIdents", UseCaseDescription = "As a client I want to add a reference for a specific temporary program object reference by unique Id to the identmanager and all depended idents.",
            Requirement = "IdentManager_ReferenceHandling", RequirementDescription = "IdentManager Reference handling of temporary program object references.")]
        void AddReference(int refId);

        /// <summary>
        /// <para>Removes a reference for a specific temporary program object reference by unique Id to the identmanager and all depended as reference.</para>
        /// <para>Only needed fro temporary program object references</para>
        /// </summary>
        /// <param name="refId">The temporary reference id.</param>
        [ReaderMode_NoAllowed]
        [UseCase(UseCaseName = "DeleteReference_ForATempProgramObjectReferenceByRefId_AndAllDependedIdents",UseCaseDescription = "As a client I want to remove a reference for a specific temporary program object reference by unique Id to the identmanager and all depended idents as Reference.",
            Requirement = "IdentManager_ReferenceHandling", RequirementDescription = "IdentManager Reference handling of temporary program object references.")]
        void DeleteReference(int refId);

        /// <summary>
        /// Deletes all temporary program object references which are purgeable
        /// </summary>
        [ReaderMode_NoAllowed]
        [UseCase(UseCaseName = "PurgeAllTempProgramObjectReferences",UseCaseDescription = "As a client I want to delete all temporary program object references which are purgeable.",
            Requirement = "TempProgramObjectReferences_Handling", RequirementDescription = "Handling of"+
                                                                                           "temporary program object references.")]
        void Purge();

        /// <summary>
        /// Creates a InitInfo for constant references
        /// </summary>
        /// <returns> IInitInfo for constant references </returns>
        [ReaderMode_NoAllowed]
        [UseCase(UseCaseName = "CreateInitInfoForConstantReferences", UseCaseDescription = "As a client I want create an empty InitInfo for constant references."+
                                                                                           "Provide InitInfo constructor that is already implemented by the parser",
            Requirement = "ProvideEmptyInitInfo", RequirementDescription = "Provide Empty InitInfo")]
        IInitInfo CreateInitInfo();
    }
}
