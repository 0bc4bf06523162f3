/*
 * Extension methods that bring an instruction usage at a given network and uid location in line
 * with the expected template values, private compiler selector and implementation details.
 * SetTemplateValueCompilerSelectorAndImplementation is the main entry point: it sorts the values
 * into TemplateParameterInfo order and compares them, the compiler selector and the expected
 * implementation against what is stored. It writes only when something differs. The expected
 * implementation comes from GetExpectedImplementationDetails, which for call-type code generation
 * resolves the implementing code block through GetImplementingCodeBlockFromInstruction and may
 * copy library objects into the project on the way. GlobalContext.CurrentContext decides whether
 * the library validity check can turn that copy off.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Documents.DocumentService.Internal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

using DolBlocks = Siemens.Welrator.Lang.Model.Blocks;
using DolTypesystem = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.PLInternal
{
  public static class InstructionExtension
  {
    /// <summary>
    /// Does nothing when the instruction is null or has no usage at this location. Otherwise it
    /// computes the expected implementation type, block number and original part name, and writes
    /// them only when they differ from the stored details.
    /// </summary>
    public static void SetImplementationDetailsForLocation(this IInstruction instruction, int netID, int uid, string typeOfCompiler)
    {
      var instructionUsage = instruction?.GetInstructionUsageForLocation(netID, uid);
      if (instructionUsage == null)
      {
        return;
      }

      // Copying the implementing block is allowed by default. Outside project conversion the flag
      // is turned off when the PLC library does not report the instruction's VersionId as Valid,
      // so block resolution then receives false.
      bool copyImplementingCodeBlockToPnv = true;
      if (GlobalContext.CurrentContext != OperationContext.ProjectConvert)
      {
        ITargetInfoProvider targetInfoProvider = instruction.IdentManager.ExternalContext.ContextBL;
        if (targetInfoProvider.PLC.PlcLibrary.IsValid(new Lang.PlcLibrary.DOLExternal.PlcLibElementVersionId(instruction.VersionId), null) != Lang.PlcLibrary.DOLExternal.ValidationResult.Valid)
        {
          copyImplementingCodeBlockToPnv = false;
        }
      }

      int blockNumber;
      string origPartName;
      // The out values stay 0 and null unless a code block is resolved for call-type generation.
      TypeOfInstructionImplementation typeofImplementation = GetExpectedImplementationDetails(instruction, instructionUsage, typeOfCompiler, out blockNumber, out origPartName, copyImplementingCodeBlockToPnv);

      // Check current LibReference
      if (!AreTheImplementationDetailsAlreadySet(instructionUsage, typeofImplementation, blockNumber, origPartName))
      {
        //Touch RefInstruction to reload Symbol and Variable at next module open (FB, FC)
        if (instruction.RefId >= 0)
        {
          // The context block is marked as modified only for an instruction with a RefId of 0 or
          // more, and only when the details actually change, so unchanged instructions leave the
          // timestamp alone.
          instruction.IdentManager.ExternalContext.ContextBL.TimeStamps.Set(BlockLogic.TimestampType.Modified);
        }

        instructionUsage.InstructionImplementation.SetImplementationDetails(typeofImplementation, blockNumber, origPartName);
      }
    }

    /// <summary>
    /// Throws for a null instruction, while SetImplementationDetailsForLocation returns silently.
    /// With forceWrite the comparison is skipped and all three parts are written.
    /// </summary>
    public static void SetTemplateValueCompilerSelectorAndImplementation(this IInstruction instruction, int netId, int uId, IList<TemplateValue> templateValues, string typeOfCompiler, bool sortTemplateValueList = true, bool forceWrite = false)
    {
      if (instruction == null)
      {
        throw new ArgumentNullException("instruction");
      }

      IInstructionUsage instructionUsage = instruction.GetInstructionUsageForLocation(netId, uId);
      if (instructionUsage == null)
      {
        return;
      }

      if (sortTemplateValueList)
      {
        // Sorting must come before the comparison because ValueListHastToBeUpdated compares
        // position by position, so the same values in a different order would count as changed.
        templateValues = InstructionExtension.Sort(templateValues, instruction);
      }

      // Try to avoid unnecessary updates: may cause performance issue for part projects when all instructions must be compiled again after opening.
      if (!forceWrite && !IsTemplateValueOrPrivateCompilerOrImplementationUpdateRequired(instruction, instructionUsage, templateValues, typeOfCompiler))
      {
        return;
      }

      // The writes run in this order: values first, then the compiler selector. The selector is
      // passed by ref, so a blank one is replaced with the default string before
      // SetImplementationDetailsForLocation uses it to pick the code generation type.
      SetTemplateValues(instructionUsage, templateValues);
      SetCompilerSelector(instructionUsage, ref typeOfCompiler);
      SetImplementationDetailsForLocation(instruction, netId, uId, typeOfCompiler);
    }

    /// <summary>
    /// Asks the callback for a value for each template parameter in TemplateParameterInfo order,
    /// passing its type and name. A null answer leaves that parameter out, so the list can be
    /// shorter than the parameter info.
    /// </summary>
    public static IList<Lang.IdentManager.DOLExternal.Ident.TemplateValue> BuildTemplateValueList(this IInstruction instruction, Func<TemplateType, string, string> getTemplateValueFunc)
    {
      var tempTemplateValueList = new List<TemplateValue>();
      foreach (global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.TemplateParameter templateParam in instruction.TemplateParameterInfo)
      {
        string templateValue = getTemplateValueFunc(templateParam.Type, templateParam.Name);
        if (templateValue != null)
        {
          tempTemplateValueList.Add(new TemplateValue(templateParam.Type, templateParam.Name, templateValue));
        }
      }
      return tempTemplateValueList;
    }

    private static List<TemplateValue> Sort(IList<TemplateValue> templateValues, IInstruction instruction)
    {
      // Maps each parameter name to its 1-based position in TemplateParameterInfo.
      var namePosDic = new PEDictionary<string, int>();

      int pos = 1;
      foreach (global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.TemplateParameter templateParam in instruction.TemplateParameterInfo)
        namePosDic.Add(templateParam.Name, pos++);

      // Sorts a copy, so the caller's list is left unchanged.
      var sortedTemplateVals = new List<TemplateValue>(templateValues);

      // Sorting it in the order of the Template Parameter Info
      sortedTemplateVals.Sort(delegate (TemplateValue x, TemplateValue y)
      {
        // Names that are not found get -1 and therefore sort before every known parameter.
        // Example: parameters A, B, C get positions 1, 2, 3, and values C, A, X sort to X (-1), A
        // (1), C (3). List.Sort is not stable, so the relative order of unknown names is not kept.
        int posX;
        int posY;

        if (!namePosDic.TryGetValue(x.Name, out posX))
          posX = -1;

        if (!namePosDic.TryGetValue(y.Name, out posY))
          posY = -1;

        return posX - posY;
      });

      return sortedTemplateVals;
    }

    private static void SetTemplateValues(IInstructionUsage instructionUsage, IList<TemplateValue> templateValues)
    {
      instructionUsage.TemplateValueHandler.SetTemplateValues(templateValues);
    }

    private static void SetCompilerSelector(IInstructionUsage instructionUsage, ref string typeOfCompiler)
    {
      // A null, empty or whitespace selector is replaced by the default compiler selector string,
      // and the caller's variable receives that value through ref.
      if (String.IsNullOrWhiteSpace(typeOfCompiler))
      {
        typeOfCompiler = "Siemens.Welrator.IECPL";
      }
      instructionUsage.PrivateCompilerSelector.SetPrivateCompilerSelector(typeOfCompiler);
    }

    private static TypeOfInstructionImplementation GetExpectedImplementationDetails(
      IInstruction instruction, IInstructionUsage instructionUsage, string typeOfCompiler,
      out int blockNumber, out string origPartName,
      bool copyImplementingCodeBlockToPnv)
    {
      // Defaults for every path that finds no implementing block: number 0 and no part name.
      blockNumber = 0;
      origPartName = null;
      TypeOfInstructionImplementation typeofImplementation;

      // In case of a BuiltIn (e.g. If) or a ... there is no codeblock to assign in the interface
      // Therefore setting default values. This also for programs using the old instructions (OB1)
      switch (instructionUsage.InstructionImplementation.GetTypeOfCodeGeneration(typeOfCompiler))
      {
        // LibraryInstruction code generation needs no code block and maps to Built_In.
        case PLInterface.TypeOfCodeGeneration.LibraryInstruction:
          typeofImplementation = TypeOfInstructionImplementation.Built_In;
          break;

        case PLInterface.TypeOfCodeGeneration.CallInstructionImplementation:
          // Call-type generation resolves the implementing block, which may copy library objects
          // into the project. If no block is found, the result is NONE with number 0.
          BlockLogic.IBlock block = GetImplementingCodeBlockFromInstruction(instruction, instructionUsage, typeOfCompiler, copyImplementingCodeBlockToPnv);
          if (block != null)
          {
            Lang.Model.Blocks.IGeneralBlockSourceData blockSourceData = block.CoreObject.GetAttributeSet<DolBlocks.IGeneralBlockSourceData>();

            // Number and original part name come from the block's source data even when its block
            // class maps to NONE.
            blockNumber = blockSourceData.Number;
            origPartName = blockSourceData.OriginalPartName;
            // Block classes map as follows: OB to OB_Implementation, FUNCTION_BLOCK to CodeBlock,
            // FUNCTION to FC_Implementation and EXTERNAL_DATA_BLOCK to DB_Implementation. Any
            // other class gives NONE.
            DolTypesystem.BlockClass blocktype = DolTypesystem.BlockClassConversion.ToBlockClass(blockSourceData.BlockType);
            switch (blocktype)
            {
              case DolTypesystem.BlockClass.OB:
                typeofImplementation = TypeOfInstructionImplementation.OB_Implementation;
                break;

              case DolTypesystem.BlockClass.FUNCTION_BLOCK:
                typeofImplementation = TypeOfInstructionImplementation.CodeBlock;
                break;

              case DolTypesystem.BlockClass.FUNCTION:
                typeofImplementation = TypeOfInstructionImplementation.FC_Implementation;
                break;

              case DolTypesystem.BlockClass.EXTERNAL_DATA_BLOCK:
                typeofImplementation = TypeOfInstructionImplementation.DB_Implementation;
                break;

              default:
                typeofImplementation = TypeOfInstructionImplementation.NONE;
                break;
            }
          }
          else
          {
            typeofImplementation = TypeOfInstructionImplementation.NONE;
          }

          break;

        // Any other code generation type yields NONE.
        default:
          typeofImplementation = TypeOfInstructionImplementation.NONE;
          break;
      }

      return typeofImplementation;
    }

    /// <summary>
    /// True only when stored details exist and match the type, block number and original part name.
    /// The part name is compared ignoring case, and two null names count as equal, so a Built_In
    /// usage stored with 0 and null is seen as already set.
    /// </summary>
    private static bool AreTheImplementationDetailsAlreadySet(IInstructionUsage instructionUsage, TypeOfInstructionImplementation typeofImplementation, int blockNumber, string origPartName)
    {
      bool isCallTypeSet = true;
      IInstructionImplementationDetails implementationDetails = instructionUsage.InstructionImplementation.GetImplementationDetails();
      if (implementationDetails == null || implementationDetails.Implementation != typeofImplementation || implementationDetails.BlockNumber != blockNumber || !String.Equals(origPartName, implementationDetails.OriginalPartName, StringComparison.InvariantCultureIgnoreCase))
      {
        isCallTypeSet = false;
      }

      return isCallTypeSet;
    }

    /// <summary>
    /// Determines whether the template value/private compiler/implementation of an IInstruction has to be updated.
    /// </summary>
    /// <param name="instruction">The IInstruction.</param>
    /// <param name="instructionUsage">The IInstructionUsage of the IInstruction.</param>
    /// <param name="expectedTemplateValues">The expected template values.</param>
    /// <param name="expectedTypeOfCompiler">The expected type of compiler.</param>

    /// <returns>The bool value indicating whether the template value/private compiler/implementation has to be updated.</returns>
    private static bool IsTemplateValueOrPrivateCompilerOrImplementationUpdateRequired(IInstruction instruction, IInstructionUsage instructionUsage, IList<TemplateValue> expectedTemplateValues, string expectedTypeOfCompiler)
    {
      // TemplateValues
      IList<TemplateValue> setTempalateValues = instructionUsage.TemplateValueHandler.GetTemplateValues();
      // Returns at the first difference, so the implementation check, which may resolve and copy
      // code blocks, runs only when the values and the compiler selector already match.
      if (ValueListHastToBeUpdated(expectedTemplateValues, setTempalateValues))
      {
        return true;
      }

      // PrivateCompiler
      string existingTypeOfCompiler = instructionUsage.PrivateCompilerSelector.GetPrivateCompilerSelector();
      if (TypeOfCompilerHasToBeUpdated(existingTypeOfCompiler, expectedTypeOfCompiler))
      {
        return true;
      }

      // Implementation
      if (TypeOfCodeGenerationHasToBeUpdated(instruction, instructionUsage, expectedTypeOfCompiler))
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Determines whether the implementation has to be updated.
    /// </summary>
    /// <param name="instruction">The instruction.</param>
    /// <param name="instructionUsage">The instruction usage.</param>
    /// <param name="typeOfCompiler">The type of compiler.</param>
    /// <returns>If true: The implementation has to be updated.</returns>
    private static bool TypeOfCodeGenerationHasToBeUpdated(IInstruction instruction, IInstructionUsage instructionUsage, string typeOfCompiler)
    {
      // Normalized here as in SetCompilerSelector, so the check uses the same selector that a
      // write would use.
      if (String.IsNullOrWhiteSpace(typeOfCompiler))
      {
        typeOfCompiler = "Siemens.Welrator.IECPL";
      }

      int blockNumber;
      string origPartName;
      // This comparison always passes true as the copy flag, independent of the context and
      // library check made in SetImplementationDetailsForLocation.
      TypeOfInstructionImplementation typeofImplementation = InstructionExtension.GetExpectedImplementationDetails(instruction, instructionUsage, typeOfCompiler, out blockNumber, out origPartName, true);
      return !InstructionExtension.AreTheImplementationDetailsAlreadySet(instructionUsage, typeofImplementation, blockNumber, origPartName);
    }

    /// <summary>
    /// Determines whether the value list must be updated.
    /// </summary>
    /// <param name="templateValues">The template values.</param>
    /// <param name="setTempalateValues">The current template values.</param>
    /// <returns>If true: The valuelist must be updated.</returns>
    private static bool ValueListHastToBeUpdated(IList<TemplateValue> templateValues, IList<TemplateValue> setTempalateValues)
    {
      bool updateRequired = false;

      // A null list counts as empty, so null compared with an empty list needs no update.
      int templateValueCount = templateValues != null ? templateValues.Count : 0;
      int setTempalateValueCount = setTempalateValues != null ? setTempalateValues.Count : 0;
      if (templateValueCount != setTempalateValueCount)
      {
        updateRequired = true;
      }
      else
      {
        // Positions are compared pairwise. The type must be equal, while name and value are
        // compared ignoring case, so values that differ only in case need no update.
        for (int pos = 0; pos < templateValueCount; ++pos)
        {
          TemplateValue expectedTempValue = templateValues[pos];
          TemplateValue setTempValue = setTempalateValues[pos];

          if (expectedTempValue.Type != setTempValue.Type ||
              !String.Equals(expectedTempValue.Name, setTempValue.Name, StringComparison.InvariantCultureIgnoreCase) ||
              !String.Equals(expectedTempValue.Value, setTempValue.Value, StringComparison.InvariantCultureIgnoreCase))
          {
            updateRequired = true;
            break;
          }
        }
      }

      return updateRequired;
    }

    /// <summary>
    /// Determines whether the TypeOfCompiler has to be updated.
    /// </summary>
    /// <param name="typeOfCompilerExisting">The existing TypeOfCompiler.</param>
    /// <param name="typeOfCompilerNew">The new TypeOfCompiler.</param>
    /// <returns>If true: The TypeOfCompiler has to be updated.</returns>
    private static bool TypeOfCompilerHasToBeUpdated(string typeOfCompilerExisting, string typeOfCompilerNew)
    {
      // A blank selector on either side is normalized to the default first. For example, a stored
      // null and a requested default selector string compare equal and need no update.
      if (String.IsNullOrWhiteSpace(typeOfCompilerExisting))
      {
        typeOfCompilerExisting = "Siemens.Welrator.IECPL";
      }

      if (String.IsNullOrWhiteSpace(typeOfCompilerNew))
      {
        typeOfCompilerNew = "Siemens.Welrator.IECPL";
      }

      return !String.Equals(typeOfCompilerExisting, typeOfCompilerNew, StringComparison.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// Searches and returns code block part of a library element linked/converted from elements of an instruction object.
    /// </summary>
    /// <param name="instruction">The instruction.</param>
    /// <param name="instructionUsage">Instruction usage CoreObject.</param>
    /// <param name="typeOfCompiler">Type of the compiler.</param>
    /// <param name="copyImplementingCodeBlockToPnv">if set to <c>true</c> [copy implementing code block to PNV].</param>
    /// <returns>
    /// Returns the IBlock found/converted or null.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// instruction
    /// or
    /// instructionUsage.
    /// </exception>
    private static BlockLogic.IBlock GetImplementingCodeBlockFromInstruction(IInstruction instruction, IInstructionUsage instructionUsage, string typeOfCompiler, bool copyImplementingCodeBlockToPnv)
    {
      if (instruction == null)
      {
        throw new ArgumentNullException("instruction");
      }

      if (instructionUsage == null)
      {
        throw new ArgumentNullException("instructionUsage");
      }

      // Temporary built-in instructions have no implementing block.
      if (((IInstructionInternal)instruction).IsTempBuiltInInstruction)
      {
        return null;
      }

      // The block is resolved from the target of the ident manager's context object. Without a
      // target, nothing is resolved.
      ICoreObject baseObject = instruction.IdentManager.ExternalContext.ContextObject;
      var targetObject = baseObject?.GetTarget();
      if (targetObject == null)
      {
        return null;
      }

      // Inside a library environment the context object must have program information data
      // available, otherwise no block is resolved.
      if (!EnvironmentSupportsInstructionProxy(baseObject))
      {
        return null;
      }

      BlockLogic.VELVOTROLibraryService libraryService = targetObject.GetCommonService<BlockLogic.VELVOTROLibraryService>();

      var libraryProxy = ((IInstructionInternal)instruction).GetLinkedLibraryProxy();

      // A missing, TRef or deleted proxy is replaced by copying the library type into the project.
      // The version guid comes from the proxy's name when a proxy exists, otherwise from the
      // instruction's VersionId. new Guid throws FormatException if that name is not a guid.
      if (libraryProxy == null || libraryProxy.IsTRef || libraryProxy.IsDeleted)
      {
        var versionId = libraryProxy == null ? instruction.VersionId : new Guid(libraryProxy.GetName());
        BlockLogic.VELVOTROLibraryElement type = libraryService.FindPlcTypeByVersionGuid(versionId, targetObject);

        if (type == null)
        {
          return null;
        }

        // Returns null when the type cannot be found or the copy yields no proxy.
        libraryProxy = libraryService.CopyPlcLibraryObjectToProject(type, targetObject, false);
        if (libraryProxy == null)
        {
          return null;
        }
      }

      // Copying to PNV is cancelled when the target itself is in a library environment without
      // program information data, or when the target is listed among the factory's
      // LibElementDeleteLockedDevices.
      if (copyImplementingCodeBlockToPnv && !EnvironmentSupportsInstructionProxy(targetObject))
      {
        copyImplementingCodeBlockToPnv = false;
      }

      if (copyImplementingCodeBlockToPnv)
      {
        BlockLogic.IMDDServiceFactoryInternal tempMddFac = targetObject.GetCommonService<BlockLogic.IMDDServiceFactoryInternal>();
        if (tempMddFac.LibElementDeleteLockedDevices.Count > 0)
        {
          if (tempMddFac.LibElementDeleteLockedDevices.Contains(targetObject))
          {
            copyImplementingCodeBlockToPnv = false;
          }
        }
      }

      // CopyAndGetCodeBlock receives the final copy flag after both cancellation checks.
      BlockLogic.IBlock importedBlock = instructionUsage.InstructionImplementation.CopyAndGetCodeBlock(typeOfCompiler, copyImplementingCodeBlockToPnv);

      // If copying is allowed and the block still lives outside the project environment, the
      // library part is copied into the project through the proxy. The copy's object then replaces
      // the returned block.
      if (copyImplementingCodeBlockToPnv && importedBlock != null && importedBlock.PLC.Environment != Lang.Blocks.DOLExternal.TargetEnvironment.Project)
      {
        importedBlock = (BlockLogic.IBlock)BlockLogic.IecplUtilities.GetIECPLObject(libraryService.CopyLibraryPartToProject(importedBlock.CoreObject, libraryProxy, targetObject, false));
      }

      return importedBlock;
    }

    /// <summary>
    /// Outside a library environment this is always true. Inside one, it loads the program
    /// information data factory by name from the working context's DlcManager and returns true only
    /// if that factory exists and reports data for the block's target.
    /// </summary>
    public static bool EnvironmentSupportsInstructionProxy(ICoreObject block)
    {
      if (!BlockLogic.IecplUtilities.IsInsideLibaryEnvironment(block))
      {
        return true;
      }

      var factory = (BlockLogic.IProgramInformationDataFactory)block.GetWorkingContext().DlcManager.Load("BlockLogic.ProgramInformationDataFactory", false);

      return factory != null && factory.ProgramInformationDataIsAvailable(block.GetTarget());
    }

    /// <summary>
    /// Returns null for a null instruction, or when neither the expanded parameter infos nor
    /// LibraryParameterInfo give any entries. The expanded list is used when it is not null;
    /// otherwise the instruction's plain LibraryParameterInfo is used.
    /// </summary>
    public static ILibraryParameterInfo[] GetLibraryParameterInfosAfterExpandBIISorted(this IInstruction instruction,
      string[] paramName, DolTypesystem.ISplSwType[] paramType, string[] cardinalityName, int[] cardinalityValue)
    {
      if (instruction == null)
        return null;

      var libParams = instruction.GetLibraryParameterInfosAfterExpand(paramName, paramType, cardinalityName, cardinalityValue) ?? instruction.LibraryParameterInfo;
      if (libParams == null || libParams.Length == 0)
        return null;

      var temp = new List<ILibraryParameterInfo>();
      var inputList = new List<ILibraryParameterInfo>();
      var inOutList = new List<ILibraryParameterInfo>();
      var outputList = new List<ILibraryParameterInfo>();
      var staticList = new List<ILibraryParameterInfo>();
      var notAssignedList = new List<ILibraryParameterInfo>();

      // Splits the parameters by section, keeping their original order inside each group.
      foreach (var libraryParameterInfo in libParams)
      {
        switch (libraryParameterInfo.Section)
        {
          case Lang.BlockInterface.DOLExternal.Section.Input:
            inputList.Add(libraryParameterInfo);
            break;
          case Lang.BlockInterface.DOLExternal.Section.InOut:
            inOutList.Add(libraryParameterInfo);
            break;
          case Lang.BlockInterface.DOLExternal.Section.Output:
            outputList.Add(libraryParameterInfo);
            break;
          case Lang.BlockInterface.DOLExternal.Section.Static:
            staticList.Add(libraryParameterInfo);
            break;
          default:
            notAssignedList.Add(libraryParameterInfo);
            break;
        }
      }

      // show the sorted by categories InstructionInterface
      temp.AddRange(inputList);
      // The result is ordered Input, InOut, Output, Static, then every other section.
      temp.AddRange(inOutList);
      temp.AddRange(outputList);
      temp.AddRange(staticList);
      temp.AddRange(notAssignedList);

      return temp.Count == 0 ? null : temp.ToArray();
    }

  }
}
