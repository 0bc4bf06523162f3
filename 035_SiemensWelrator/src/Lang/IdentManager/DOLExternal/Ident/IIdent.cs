using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
  /// <summary>
  /// The ident component.
  /// </summary>
  [PublicUse]
  public interface IIdent : IIdentXRefInfo
  {
    /// <summary>
    /// Gets the Scope of the Ident to identify in which 'regio' the name is unique.
    /// </summary>
    [ReaderMode_ReadAllowed]
    [UseCase(UseCaseName = "GET_Scope",
             UseCaseDescription = "As a client I will \nget the Scope of the Ident \nto identify in which 'regio' the name is unique.",
             Requirement = "IIdent_Data", RequirementDescription = "Data to represent a Ident.")]
    OperandScope Scope { get; }

    /// <summary>
    /// Gets the name of the ident.
    /// </summary>
    [ReaderMode_ReadAllowed]
    [UseCase(UseCaseName = "GET_Name",
             UseCaseDescription = "As a client I will \nget the Name of the Ident \nto identify in which 'regio' the name is unique.",
             Requirement = "IIdent_Data", RequirementDescription = "Data to represent a Ident.")]
    string Name { get; }

    /// <summary>
    /// Gets the RefId of the Ident to identify the Ident with this unique Id inside the given context.
    /// </summary>
    [ReaderMode_ReadAllowed]
    [UseCase(UseCaseName = "GET_RefId",
             UseCaseDescription = "As a client I will \nget the RefId of the Ident \nto identify the Ident with this unique Id inside the given context.",
             Requirement = "IIdent_Data", RequirementDescription = "Data to represent a Ident.")]
    int RefId { get; }

    /// <summary>
    /// Gets the IdentState of the Ident to validate the current state of the Ident.
    /// </summary>
    [ReaderMode_ReadAllowed]
    [UseCase(UseCaseName = "GET_IdentState",
             UseCaseDescription = "As a client I will \nget the IdentState of the Ident \nto validate the current state of the Ident.",
             Requirement = "IIdent_Data", RequirementDescription = "Data to represent a Ident.")]
    IdentStates IdentState { get; }

    /// <summary>
    /// To validate the Ident.
    /// </summary>
    /// <returns>true if the Ident is valid otherwise false.</returns>
    [ReaderMode_CallAllowed]
    [UseCase(UseCaseName = "IsValid",
             UseCaseDescription = "As a client I will \nvalidate the Ident \nto validate that the ident has a valid Identstate.",
             Requirement = "IIdent_Data", RequirementDescription = "Data to represent a Ident.")]
    bool IsValid();


    /// <summary>
    /// Get number of xref locations.
    /// </summary>
    /// <returns>The number of XRef locations</returns>
    [ReaderMode_ReadAllowed]
    [UseCase(UseCaseName = "GET_NumLocation",
             UseCaseDescription = "As a client I will \nget the number of XRefLocations \nto validate if the ident has XrefLocations or how many locations it contains.",
             Requirement = "XRefLocation-Handling", RequirementDescription = "Handle XrefLocations.")]
    int NumLocations { get; }

    /// <summary>
    /// Add given xrefLocation to ident
    /// </summary>
    [ReaderMode_NoAllowed]
    [UseCase(UseCaseName = "AddLocation",
             UseCaseDescription = "As a client I will \nadd a XRefLocation on the Ident \nto add given XRefLocation the containing XrefLocations.",
             Requirement = "XRefLocation-Handling", RequirementDescription = "Handle XrefLocations.")]
    void AddLocation(CrossRefLocation xrefLocation);

    /// <summary>
    /// Add given xrefLocation to ident
    /// </summary>
    [ReaderMode_NoAllowed]
    [UseCase(UseCaseName = "AddLocationWithExchangeHandling",
            UseCaseDescription = "As a client I will \nadd a XRefLocation to the Ident and choose if an existing XRef will be exchanged \nto exchange the existing XrefLocation with the given one, otherwise I will get a Exception.",
            Requirement = "XRefLocation-Handling", RequirementDescription = "Handle XrefLocations.")]
    void AddLocation(CrossRefLocation xrefLocation, bool exchangeXref);

    /// <summary>
    /// Get all XRefLocation matching the given network and refId.
    /// </summary>
    /// <param name="netID">network id</param>
    /// <param name="uid">id</param>
    [ReaderMode_NoAllowed]
    [UseCase(UseCaseName = "GetLocations",
             UseCaseDescription = "As a client I will \nget a all matching XRefLocations \nto work with them.",
             Requirement = "XRefLocation-Handling", RequirementDescription = "Handle XrefLocations.")]
    IIdentXRefLookupResult GetLocations(int netID, int uid);

    /// <summary>
    /// Updates the specified xrefLocation and returns if successful
    /// </summary>
    /// <returns>Returns if successful</returns>
    [ReaderMode_NoAllowed]
    [UseCase(UseCaseName = "UpdateLocation",
             UseCaseDescription = "As a client I will \nupdate a existing XRefLocation \nto change the existing XrefLocation data.",
             Requirement = "XRefLocation-Handling", RequirementDescription = "Handle XrefLocations.")]
    bool UpdateLocation(CrossRefLocation xrefLocation);

    /// <summary>
    /// Delete with given netId/Uid from XRefLocations.
    /// </summary>
    /// <param name="netId">co network Id</param>
    /// <param name="Uid">Id</param>
    [ReaderMode_NoAllowed]
    [UseCase(UseCaseName = "DeleteLocation",
             UseCaseDescription = "As a client I will \ndelete a existing XRefLocation \nto remove a netId/UId- combination from the stored XRefLocations.",
             Requirement = "XRefLocation-Handling", RequirementDescription = "Handle XrefLocations.")]
    void DeleteLocation(int netId, int Uid);

    /// <summary>
    /// Removes all XRefLocations marked as temporary. (Uid=ReservedUId.TemporaryXRefLocation)
    /// </summary>
    [ReaderMode_NoAllowed]
    [UseCase(UseCaseName = "CleanLocations",
             UseCaseDescription = "As a client I will \nclean the XRefLocations after specified action (XML Import, MAKE ???) \nto remove all temporary idents with UId=ReservedUId.TemporaryXRefLocation (5).",
             Requirement = "XRefLocation-Handling", RequirementDescription = "Handle XrefLocations.")]
    void CleanLocations();

    /// <summary>
    /// Gets or sets if a temporary (native) Ident is used. 
    /// </summary>
    [ReaderMode_ReadAllowed]
    [UseCase(UseCaseName = "GET_SET_Used",
             UseCaseDescription = "As a client I will \nget or set the usage of the Ident \nto validate that a temporary (native) Ident is used.",
             Requirement = "IIdent_Data", RequirementDescription = "Data to represent a Ident.")]
    bool Used { get; set; }

    /// <summary>
    /// Return a identification string for the ident.
    /// </summary>
    [ReaderMode_CallAllowed]
    [UseCase(UseCaseName = "Display",
             UseCaseDescription = "As a client I will \nget a Identification-String for the Ident \nto display the ident in HMI.",
             Requirement = "DisplayString", RequirementDescription = "Return a DisplayString for HMI usage.")]
    string Display();

    /// <summary>
    /// Returns true if the ident is a failsafe object
    /// </summary>
    /// <returns>if true then FS-OB</returns>
    [ReaderMode_ReadAllowed]
    [UseCase(UseCaseName = "GET_FailSafe",
             UseCaseDescription = "As a client I will \nget information if the Ident points to a FailSafe source \nto validate a failsafe source.",
             Requirement = "IIdent_Data", RequirementDescription = "Data to represent a Ident.")]
    bool FailSafe { get; }


    /// <summary>
    /// Provides access to the IIdentManager of this instance.
    /// </summary>
    [ReaderMode_ReadAllowed]
    [UseCase(UseCaseName = "GET_IdentManager",
             UseCaseDescription = "As a client I will \nget the IdentManager of the Ident \nto work with the returned IdentManager.",
             Requirement = "IIdent_Data", RequirementDescription = "Data to represent a Ident.")]
    IBaseIdentManager IdentManager { get; }

    /// <summary>
    /// Add this temporary ident to the identmanager and all depended idents as Reference.
    /// </summary>
    [ReaderMode_NoAllowed]
    [UseCase(UseCaseName = "AddReference",
             UseCaseDescription = "As a client I will \nadd this temporary ident to the identmanager and all depended idents as Reference \nto add the ident dependencies between the idents.",
             Requirement = "TemporaryIdent_Handling", RequirementDescription = "Handle dependencies between temporary ident.")]
    void AddReference();

    /// <summary>
    /// Delete this temporary ident from the identmanager and all refered ident.
    /// </summary>
    [ReaderMode_NoAllowed]
    [UseCase(UseCaseName = "DeleteReference",
             UseCaseDescription = "As a client I will \ndelete this temporary ident from the identmanager and all refered ident \nto remove the ident dependencies between the idents.",
             Requirement = "TemporaryIdent_Handling", RequirementDescription = "Handle dependencies between temporary ident.")]
    void DeleteReference();

    /// <summary>
    /// Returns true if IsDeleted
    /// </summary>
    [ReaderMode_ReadAllowed]
    [UseCase(UseCaseName = "GET_IsDeleted",
             UseCaseDescription = "As a client I will \nget information if the ident was deleted \nto validate that I am not working with already deleted idents.",
             Requirement = "IIdent_Data", RequirementDescription = "Data to represent a Ident.")]
    bool IsDeleted { get; }


  }
}
