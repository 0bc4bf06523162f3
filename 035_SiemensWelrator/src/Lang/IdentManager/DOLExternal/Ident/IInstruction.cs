using Siemens.Welrator.Lang.CodeGenerator.DOLExternal;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.CodeGenerator.Interface;
using ISplSwType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
  /// <summary>
  /// Component that provides the functionality of an instruction.
  /// </summary>
  [PublicUse]
  public interface IInstruction : IIdent
  {
    /// <summary>
    /// Gets the version ID of the Instruction.
    /// </summary>
    [UseCase(UseCaseName = "GET_VersionId",
             UseCaseDescription = "As a client I will \nget the VersionId (Guid) \nto identify the Version of a Library element.",
             Requirement = "IInstruction_Properties", RequirementDescription = "General IInstruction Property data.")]
    [ReaderMode_ReadAllowed]
    PlcLibElementVersionId VersionId { get; }

    /// <summary>
    /// Gets the library object ID of the Instruction.
    /// </summary>
    [ReaderMode_ReadAllowed]
    [UseCase(UseCaseName = "GET_LibraryObjectId",
             UseCaseDescription = "As a client I will \nget the ObjectId (Guid) of a Library element \nto identify the Library element.",
             Requirement = "IInstruction_Properties", RequirementDescription = "General IInstruction Property data.")]
    PlcLibElementTypeId LibraryObjectId { get; }

    /// <summary>
    /// Gets the template parameter info of the Instruction.
    /// </summary>
    [UseCase(UseCaseName = "GET_TemplateParameterInfo",
             UseCaseDescription = "As a client I will \nget the list of all template parameters \nto get a description of all referenced templates.",
             Requirement = "IInstruction_Properties", RequirementDescription = "General IInstruction Property data.")]
    [ReaderMode_ReadAllowed]
    TemplateParameter[] TemplateParameterInfo { get; }

    /// <summary>
    /// Gets the parameter info of the Instruction.
    /// </summary>
    [ReaderMode_ReadAllowed]
    [UseCase(UseCaseName = "GET_LibraryParameterInfo",
             UseCaseDescription = "As a client I will \nget the LibraryParameterInfo \nto list all generic Library parameters.",
             Requirement = "IInstruction_Properties", RequirementDescription = "General IInstruction Property data.")]
    ILibraryParameterInfo[] LibraryParameterInfo { get; }

    /// <summary>
    /// Checks if the instance CAN be local.
    /// </summary>
    /// <returns>true if the instance can be local.</returns>
    [ReaderMode_CallAllowed]
    [UseCase(UseCaseName = "CanInstanceBeLocal",
             UseCaseDescription = "As a client I will \nget information if the instance can be local.",
             Requirement = "IInstruction_InstanceLocation", RequirementDescription = "Get information about the possible location of the Instance (global, local).")]
    bool CanInstanceBeLocal();

    /// <summary>
    /// Checks if the instance CAN be global.
    /// </summary>
    /// <returns>true if the instance can be global.</returns>
    [ReaderMode_CallAllowed]
    [UseCase(UseCaseName = "CanInstanceBeGlobal",
             UseCaseDescription = "As a client I will \nget information if the instance can be global.",
             Requirement = "IInstruction_InstanceLocation", RequirementDescription = "Get information about the possible location of the Instance (global, local).")]
    bool CanInstanceBeGlobal();

    /// <summary>
    /// Checks if the instruction need an instance.
    /// </summary>
    /// <returns>true if the instruction needs an instance.</returns>
    [ReaderMode_CallAllowed]
    [UseCase(UseCaseName = "NeedsInstance",
             UseCaseDescription = "As a client I will know if the instruction need an instance.",
             Requirement = "IInstruction_Validation", RequirementDescription = "Validate the instruction Ident.")]
    bool NeedsInstance();

    /// <summary>
    /// Resolves the software type named by s. The variance attributes fix two inputs: a null name
    /// yields the Undef software type, and the name "NotChoosen" yields the NotChoosen software
    /// type instead of an ordinary lookup. Callers can therefore pass a missing or unchosen type
    /// name straight through without checking it first. Like the other NoAllowed members,
    /// this must not be called in reader mode.
    /// </summary>
    [ReaderMode_NoAllowed]
    [ParameterVariance("Undef OperandSoftwareType", "s", "null")]
    [ParameterVariance("NotChoosen OperandSoftwareType", "s", "NotChoosen")]
    [UseCase(UseCaseName = "GetSoftwareType",
             UseCaseDescription = "As a client I will get a SoftwareType for a given TypeName.",
             Requirement = "IInstruction_SoftwareTypeResolver", RequirementDescription = "Resolves the OperandSoftwareType.")]
    ISplSwType GetSoftwareType(string s);

    /// <summary>
    /// Returns the kind of code generation for this instruction, given template parameter names and
    /// types, operation names and types, and the compiler named by typeOfCompiler. Unlike
    /// GetLibraryParameterInfosAfterExpand, no return value is declared here for mismatched list
    /// lengths, so callers should not rely on a null result to detect them. Not callable in reader
    /// mode.
    /// </summary>
    [ReaderMode_NoAllowed]
    TypeOfCodeGeneration GetTypeOfCodeGeneration(IList<String> paramName, IList<ISplSwType> paramType, IList<String> operationName, IList<String> operationType, String typeOfCompiler);


    /// <summary>
    /// Get the LibraryParameterInfo for one specific template parameter set.
    /// </summary>
    /// <param name="paramName">Names of the template parameters of the library generic (in order of declaration)</param>
    /// <param name="paramType">Types of the template parameters of the library generic (order corresponds to 'paramName')</param>
    /// <param name="cardinalityName">Names of cardinality parameters of library (interface) generic</param>
    /// <param name="cardinalityValue">Values of cardinality parameters of library (interface) generic</param>
    /// <returns>List of ILibraryParameterInfo matching (in order and number of) the Templates of the library (interface) generic </returns>
    [ReaderMode_NoAllowed]
    [ValueVariance("return null", "paramName.Length != paramType.Length")]
    [ValueVariance("return null", "cardinalityName.Length != cardinalityValue.Length")]
    [ValueVariance("return null", "cardinalityName.Length + paramName.Length != count of all parameters")]
    [UseCase(UseCaseName = "GetLibraryParameterInfosAfterExpand", UseCaseDescription = "As a client I will get the LibraryParameterInfo for one specific template parameter set (incl. OperandSoftwareType).",
             Requirement = "IInstruction_LibraryParameterInfo", RequirementDescription = "Resolves the LibraryParameterInfo.")]
    ILibraryParameterInfo[] GetLibraryParameterInfosAfterExpand(String[] paramName, ISplSwType[] paramType, String[] cardinalityName, int[] cardinalityValue);

    /// <summary>
    /// Get the LibraryParameterInfo for one specific template parameter set.
    /// </summary>
    /// <param name="paramName">Names of the template parameters of the library generic (in order of declaration)</param>
    /// <param name="paramType">Types of the template parameters of the library generic (order corresponds to 'paramName')</param>
    /// <param name="cardinalityName">Names of cardinality parameters of library (interface) generic</param>
    /// <param name="cardinalityValue">Values of cardinality parameters of library (interface) generic</param>
    /// <returns>List of ILibraryParameterInfo matching (in order and number of) the Templates of the library (interface) generic </returns>
    [ReaderMode_NoAllowed]
    [ValueVariance("return null", "paramName.Length != paramType.Length")]
    [ValueVariance("return null", "cardinalityName.Length != cardinalityValue.Length")]
    [ValueVariance("return null", "cardinalityName.Length + paramName.Length != count of all parameters")]
    [UseCase(UseCaseName = "GetLibraryParameterInfosAfterExpand", UseCaseDescription = "As a client I will get the LibraryParameterInfo for one specific template parameter set (incl. OperandType).",
             Requirement = "IInstruction_LibraryParameterInfo", RequirementDescription = "Resolves the LibraryParameterInfo.")]
    ILibraryParameterInfo[] GetLibraryParameterInfosAfterExpand(String[] paramName, TypeClass[] paramType, String[] cardinalityName, int[] cardinalityValue);


    /// <summary>
    /// Gets Library Element Services.
    /// </summary>
    [ReaderMode_NoAllowed]
    ILibraryElementServices LibraryElementServices { get; }

    /// <summary>
    /// Gets the instruction usage of this instruction at the requested location 
    /// </summary>
    /// <param name="netId">The network id of the network of the instruction</param>
    /// <param name="uId">The unique ID of the instruction in the network</param>
    /// <returns>The object through which the instruction usage can be accessed. Never null.</returns>
    [ReaderMode_CallAllowed]
    IInstructionUsage GetInstructionUsageForLocation(int netId, int uId);

  }
}
