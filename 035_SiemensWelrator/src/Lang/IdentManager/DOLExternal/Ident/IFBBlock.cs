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
  /// Component that provides the functionality of FB, FC or OB.
  /// </summary>
  [PublicUse]
  public interface IFBBlock : ICodeBlockOperand
  {
    /// <summary>
    /// Gets the time of last TypeChange as SPLDateTime, including milliseconds.
    /// In HC project the value is only set after a complete block re-initialization.
    /// Means: After changes in interface section, by remove of a block, or a any block
    /// in referenced block chain
    /// it's necessary to perform at least BO+ 
    /// </summary>
    [UseCase(UseCaseName = "GET_InterfaceModifiedTimeStamp_FBBlock",
             UseCaseDescription = "As a client I will get the timestamp of the last interface change.",
             Requirement = "ModificationTime", RequirementDescription = "Get the timestamp of the last modification.")]
    [ReaderMode_ReadAllowed]
    DateTime InterfaceModified { get; }
  }
}
