using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.OperationInfo;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.PLInterface.TModeInterface;
using Siemens.Welrator.PlcLanguages.ProgrammingInterface;
using System;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
  /// <summary>
  /// Component that provides the functionality of a constant.
  /// </summary>
  [PublicUse]
  public interface IConstant : IOperand
  {
    /// <summary>
    /// Gets the format of the constant.
    /// </summary>
    [UseCase(UseCaseName = "GET_ConstantFormat",
             UseCaseDescription = "As a client I will get the Format of the Constant.",
             Requirement = "IConstant_Data", RequirementDescription = "Data to represent a Constant ident.")]
    [ReaderMode_ReadAllowed]
    Format ConstantFormat { get; }

    /// <summary>
    /// Gets the value of the constant.
    /// </summary>
    [UseCase(UseCaseName = "GET_ConstantFormat",
             UseCaseDescription = "As a client I will get the value of the Constant according its type.",
             Requirement = "IConstant_Data", RequirementDescription = "Data to represent a Constant ident.")]
    [ReaderMode_ReadAllowed]
    IInitInfo ConstantValue { get; }

    /// <summary>
    /// Gets a value indicating whether the constant refers to a symbolic constant.
    /// </summary>
    [UseCase(UseCaseName = "GET_IsSymbolic",
             UseCaseDescription = "As a client I will get information if the Constant is a symbolic constant.",
             Requirement = "IConstant_Data", RequirementDescription = "Data to represent a Constant ident.")]
    [ReaderMode_ReadAllowed]
    bool IsSymbolic { get; }

    /// <summary>
    /// Gets the format flags of the constant.
    /// For example if the constant was created as hex string in the source code,
    /// then the flag ShowAsHex is set or if it is a negative value the flag ShowAsMinus is set.
    /// </summary>
    [UseCase(UseCaseName = "GET_FormatFlags",
             UseCaseDescription = "As a client I will get special format strings.",
             Requirement = "IConstant_Data", RequirementDescription = "Data to represent a Constant ident.")]
    [ReaderMode_ReadAllowed]
    FormatFlags FormatFlags { get; }

    /// <summary>
    /// Gets the referenced tag object
    /// </summary>
    [UseCase(UseCaseName = "GET_TagRef",
             UseCaseDescription = "As a client I will get the linked Tag.",
             Requirement = "IConstant_Data", RequirementDescription = "Data to represent a Constant ident.")]
    [ReaderMode_ReadAllowed]
    ICoreObject TagRef { get; }

    /// <summary>
    /// Get the comment of the symbolic constant/tag. For non-symbolic-constant or 
    /// constant without linked tag an empty string is returned. 
    /// </summary>
    /// <returns>
    /// The comment of the symbolic constant/tag.
    /// An empty string for non-symbolic-constant or constant without linked tag.
    /// </returns>
    [UseCase(UseCaseName = "GetComment",
             UseCaseDescription = "As a client I will get the comment of the linked tag object.",
             Requirement = "IConstant_Data", RequirementDescription = "Data to represent a Constant ident.")]
    [ReaderMode_NoAllowed]
    [ValueVariance("return String.Empty", "if Constant is not linked to a Tag.")]
    string GetComment();
  }
}
