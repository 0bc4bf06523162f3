namespace Siemens.Welrator.Lang.FLDiagram.DOL.IECStarUpdate
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using Lang.BlockHandling.DOLExternal;
  using Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
  using Lang.FLDiagram.DOL.DOLPrivate.Utils;
  using Lang.IdentManager.DOLExternal;
  using Lang.IdentManager.DOLExternal.Ident;
  using Lang.IdentManager.DOLExternal.Workflow;
  using Lang.IdentManager.DOLInternal;
  using Lang.IdentManager.DOLInternal.Ident;
  using Lang.IdentManager.DOLInternal.Utilities;
  using Lang.PlcLibrary.DOLExternal;
  using Lang.Types.DOLExternal.TypeSystem;

  using Automation.BaseUtilities.Event;
  using Automation.DomainModel;
  using Automation.ObjectFrame;
  using Automation.ObjectFrame.BusinessLogic;
  using Automation.ObjectFrame.Extensions;
  using PlcLanguages.BlockLogic;
  using PlcLanguages.BlockLogic.Compiler;
  using PlcLanguages.Public.BlockInterface;
  using PlcLanguages.Utilities.Toolbox;

  using IIdentManager = Lang.IdentManager.DOLInternal.Workflow.IIdentManager;

  /// <summary>
  /// <para>
  /// Updates the datatypes for some IEC Star instructions to avoid warning
  /// dialog believing "the block was compiled with old charts"
  /// </para>
  /// <para>
  /// The types of the static datatypes can also be updated.
  /// </para>
  /// </summary>
  internal sealed class UpdateDataTypesForIECStarInstructions : IIECStarInstanceUpdater, IIECStarInstanceUpdaterForFLD, IIECStarInstanceUpdaterForFLDForSTL
  {
    #region private attributes

    /// <summary>
    /// Data block type id of an instance data block on a classic PLC
    /// </summary>
    private const int ClassicInstanceDataBlockTypeId = 258;

    private readonly IBlock m_BlockBL;
    private IIdentManager m_IdentManager;
    private IBlockLogicExtractionInterface m_BlockLogicExtractionInterface;

    #endregion

    #region Constructor

    /// <summary>
    /// IECStarDataTypeUpdater class which uses block_logic and 
    /// updates the data type of the specified interface access 
    /// according to the instruction available in unique memory and 
    /// provides the information to Block_API
    /// </summary>
    /// <param name="block">current logic block</param>
    public UpdateDataTypesForIECStarInstructions(IBlock block)
    {
      m_BlockBL = block ?? throw new ArgumentNullException(nameof(block));
    }

    #endregion Constructor


    #region Properties
    /// <summary>
    /// Shortcut for the Block at m_BlockBL
    /// </summary>
    private IBlock Block
    {
      get { return m_BlockBL; }
    }

    /// <summary>
    /// Shortcut for the IdentManager of the block
    /// </summary>
    private IIdentManager IdentManager
    {
      // The IdentManager is cached on first access. A null result from the block is not cached and
      // is looked up again on the next access.
      get { return m_IdentManager ?? (m_IdentManager = (IIdentManager)Block.IdentManager); }
    }

    /// <summary>
    /// Shortcut for the PLC of the current block
    /// </summary>
    private VELVOTROInfo PLC
    {
      get { return Block.PLC; }
    }

    /// <summary>
    /// Returns a list of <see cref="Guid"/>s the DataTypes for which should be updated.
    /// </summary>
    private static IList<Guid> LibraryObjIdToCheck
    {
      get { return UpdateInfoTable.LibraryObjIdToCheck; }
    }

    /// <summary>
    /// Returns Dictionary indexed by PlusUniqueSDTNumber and PLUSUniqueSDTName for multiinstance updation
    /// </summary>
    private static IDictionary<string, IUpdateInfoElement> PlusUniqueInstName
    {
      get { return UpdateInfoTable.PlusUniqueInstName; }
    }

    /// <summary>
    /// Returns the block logic extraction interface.
    /// </summary>
    private IBlockLogicExtractionInterface BlockLogicExtractionInterface
    {
      // The extraction service is resolved from the PLC services once and then reused.
      get { return m_BlockLogicExtractionInterface ?? (m_BlockLogicExtractionInterface = PLC.Services.Get<IBlockLogicExtractionInterface>()); }
    }

    /// <summary>
    /// Returns list of elements contains the information of the instructions which are to be updated
    /// </summary>
    public IEnumerable<IUpdateInfoElement> InfoElementTable
    {
      get { return UpdateInfoTable.InfoElementTable; }
    }

    /// <summary>
    /// Implements the requested property for interface IIECStarInstanceUpdater
    /// </summary>
    IBlock IIECStarInstanceUpdater.Block
    {
      get { return Block; }
    }

    #endregion Properties


    #region Public/Internal Interface

    /// <summary>
    /// UpdateInstanceFromInstanceUpdateInfo method UpdateInstance with the DataType
    /// according to generic function Instructions available in unique memory
    /// </summary>
    /// <param name="instanceToUpdateInfo">object corresponding to the list of data type updation, static datatypes,multinstances and IDents</param>
    /// <returns>return true if update is successful else return false</returns>
    public bool UpdateInstanceFromInstanceUpdateInfo(IInstanceToUpdateInfo instanceToUpdateInfo)
    {
      if (instanceToUpdateInfo == null)
      {
        throw new ArgumentNullException(nameof(instanceToUpdateInfo));
      }

      if (IdentManager == null)
      {
        throw new NetException("This instance does not know an IdentManager.");
      }

      var instanceIdent = IdentManager.Get(instanceToUpdateInfo.InstanceIdentRefId);

      // Interface and global accesses are retyped in place. Aux DB instances are replaced by a
      // newly created instance DB. Any other ident kind is rejected with an exception.
      if (instanceIdent is IInterfaceAccess || instanceIdent is IGlobalAccess)
      {
        return UpdateInstanceFromInstanceUpdateInfoForWelratorStorage(instanceToUpdateInfo);
      }
      else if (instanceIdent is IAufDBBlock)
      {
        return UpdateInstanceFromInstanceUpdateInfoForAufDBBlock(instanceToUpdateInfo);
      }
      else
      {
        throw new NetException("The instance ident is not of type IInterfaceAccess, AufDBBlock or IGlobalAccess");
      }
    }

    /// <summary>
    /// Update Instance with the DataType 
    /// according to generic function Instructions available in unique memory
    /// </summary>
    /// <param name="instanceToUpdateInfo">object corresponding to the list of data type updation, static datatypes,multinstances and IDents</param>
    /// <returns>true or false depending on successful of update of the instance</returns>
    private bool UpdateInstanceFromInstanceUpdateInfoForWelratorStorage(IInstanceToUpdateInfo instanceToUpdateInfo)
    {
      bool res = true;

      // The ident is fetched again and cast to IWelratorStorage. A storage that is neither an
      // interface nor a global access leaves res at true.
      var interfaceDataType = IdentManager.Get(instanceToUpdateInfo.InstanceIdentRefId) as ISimaticStorage;

      if (interfaceDataType is IInterfaceAccess || interfaceDataType is IGlobalAccess)
      {
        var instruction = (IInstruction)IdentManager.Get(instanceToUpdateInfo.InstructionIdentRefId);
        IMember variableToBeUpdated = interfaceDataType.GetMember();

        string updatedPlusMultInstName = null;

        if (instruction != null)
        {
          var instructionUsage = instruction.GetInstructionUsageForLocation(instanceToUpdateInfo.NetId, instanceToUpdateInfo.UId);
          var instructionImpl = instructionUsage?.InstructionImplementation?.GetCodeBlock(instructionUsage.PrivateCompilerSelector.GetPrivateCompilerSelector(), false);
          if (instructionImpl != null)
          {
            // A library display name, when present, takes precedence over the code block's own
            // name as the new type name.
            var displayName = (string)instructionImpl.GetExpandoBlockAttribute("LibraryPartDisplayName");

            if (string.IsNullOrEmpty(displayName))
            {
              updatedPlusMultInstName = instructionImpl.Name;
            }
            else
            {
              updatedPlusMultInstName = displayName;
            }
          }
          else
          {
            // no instruction implementation was found -> the instruction could not
            // fully initialized but we can access the name of the datatype
            updatedPlusMultInstName = GetDataTypeName(instanceToUpdateInfo, instruction);
            if (!string.IsNullOrEmpty(updatedPlusMultInstName))
            {
              // The matching update table entry supplies the internal multi-instance name, which
              // replaces the template data type name.
              var updInfo = GetUpdateInfoElement(instruction, instanceToUpdateInfo.NetId, instanceToUpdateInfo.UId);
              if (updInfo != null)
              {
                // if found overwrite display name with internal name
                updatedPlusMultInstName = updInfo.PlusMultInstName;
              }
            }
          }
        }

        // Without a member or without a resolved new type name, nothing is changed and false is
        // returned.
        if (variableToBeUpdated != null && !string.IsNullOrEmpty(updatedPlusMultInstName))
        {
          // A member whose parent operand is a data type is treated as an element of an array. The
          // array parent carries the type string, so the parent is rewritten instead of the
          // element itself.
          if (interfaceDataType.ParentOperandType == TypeClass.DataType)
          {
            string currentName = variableToBeUpdated.TypeName;
            string nameToBeUpdated = updatedPlusMultInstName;

            var parent = variableToBeUpdated.Parent as IMember;
            if (parent != null && parent.IsChangeable(MemberProperty.Type))
            {
              string currentArrayType = parent.TypeName;
              // Array members are retyped by textual substitution inside the parent's type string.
              // For example, "Array[0..3] of TON_OLD" with a current element type of "TON_OLD" and
              // a new name of "TON" becomes "Array[0..3] of TON". Every occurrence of the element
              // type name is replaced.
              string updatedArrayType = string.IsNullOrWhiteSpace(currentArrayType) ? null : currentArrayType.Replace(currentName, nameToBeUpdated);
              // If the substitution changes nothing, for example because the element name is not
              // found or is already the new name, the member stays untouched and the result is
              // reported as false.
              if (updatedArrayType != null && !string.Equals(currentArrayType, updatedArrayType, StringComparison.Ordinal))
              {
                parent.TypeName = updatedArrayType;
              }
              else
              {
                res = false;
              }
            }
            else
            {
              res = false;
            }
          }
          else
          {
            if (variableToBeUpdated.IsChangeable(MemberProperty.Type))
            {
              variableToBeUpdated.TypeName = updatedPlusMultInstName;
            }
            else
            {
              res = false;
            }
          }
        }
        else
        {
          res = false;
        }
      }
      return res;
    }

    /// <summary>
    /// Update Instance with the DataType
    /// according to generic function Instructions available in unique memory
    /// </summary>
    /// <param name="instanceToUpdateInfo">object corresponding to the list of data type updation, static datatypes,multinstances and IDents</param>
    /// <returns>true or false depending on successful of update of the instance</returns>
    private bool UpdateInstanceFromInstanceUpdateInfoForAufDBBlock(IInstanceToUpdateInfo instanceToUpdateInfo)
    {
      var auxDBInstanceRef = IdentManager.Get(instanceToUpdateInfo.InstanceIdentRefId) as IAufDBBlock;

      // An ident that is not an aux DB, or has no block behind it, is not an error. It is reported
      // as success so callers do not treat it as a failed update.
      if (auxDBInstanceRef == null)
      {
        return true;
      }

      var instruction = (IInstruction)IdentManager.Get(instanceToUpdateInfo.InstructionIdentRefId);
      var dbCoreObject = auxDBInstanceRef.GetBlock();

      if (dbCoreObject == null)
      {
        return true;
      }

      string dbName = dbCoreObject.GetName();

      int ownDBnumber;

      // For TypeRef blocks the name and number are taken from the aux DB ident. For ordinary
      // blocks the number is read from the core object.
      if (dbCoreObject.IsTRef)
      {
        if (string.IsNullOrEmpty(dbName))
        {
          // Some block type aux DBs are not simulated properly by DOL, thus
          // we need to fall back to the more generic way using "Display()".
          dbName = auxDBInstanceRef.Display();
          if (!string.IsNullOrEmpty(dbName))
          {
            // Display() returns the name wrapped in double quotes, for example "\"IEC_Timer_DB\""
            // becomes "IEC_Timer_DB". Only the outer quote characters are removed.
            dbName = dbName.TrimStart('"').TrimEnd('"');
          }
        }

        // The number might already be in use (if an instruction image has already been
        // generated). In this case we have to create an auto-named DB.
        ownDBnumber = auxDBInstanceRef.Number;
        // Any existing block of the same type and number counts as in use. In that case -1 is
        // passed on, so CreateInstanceDataBlock picks the number itself.
        if (PLC.Lookup.FindBlocksByAddress(auxDBInstanceRef.BlockType, auxDBInstanceRef.Number).Count >= 1)
        {
          // -1 requests an automatically numbered data block; it is not a real block number.
          ownDBnumber = -1;
        }
      }
      else
      {
        ownDBnumber = dbCoreObject.GetBlockNumber();
      }

      // The namespace flag is read before the old block may be deleted further down, because the
      // core object is no longer used after deletion.
      bool hasNamespace = dbCoreObject.GetAttributeSet<INamespaceElementAttributes>().HasNamespace;

      #region Change the Type of Datablock.
      var instructionUsage = instruction.GetInstructionUsageForLocation(
        instanceToUpdateInfo.NetId,
        instanceToUpdateInfo.UId);
      // The second argument is true here but false in the storage path. If resolution fails, the
      // code falls back to copying the part from the PLC library by its data type name.
      PlcLanguages.BlockLogic.IIECPLObject instructionImpl = instructionUsage?.InstructionImplementation?.GetCodeBlock(
        instructionUsage.PrivateCompilerSelector.GetPrivateCompilerSelector(),
        true);

      // If the we failed resolving the instruction block above then it could not be found fully.
      // We fall back to creating a partial instruction part which is enough to get the block name
      if (instructionImpl == null)
      {
        var updateInfoInternalName = GetDataTypeName(instanceToUpdateInfo, instruction);

        if (!string.IsNullOrEmpty(updateInfoInternalName))
        {
          // Copying from the library yields a concrete part that is sufficient to create the
          // instance DB. When the lookup returns nothing, instructionImpl stays null and no DB is
          // created, yet the method still reports true.
          var lookupResult = PLC.PlcLibrary.CopyToPlc((LookupCriteria)updateInfoInternalName, null);
          instructionImpl = lookupResult?.ConcretePart;
        }
      }

      if (instructionImpl != null)
      {
        // If the current data block is an auto-created (TypeRef) data block and is an actual
        // a standalone data block or an instance data block, delete it: A new data block will be
        // created based on the new instance data block. This is to avoid undesired leftovers
        // inside the program-block.
        if (DataBlockCanBeDeleted(dbCoreObject))
        {
          dbCoreObject.Delete();
          dbCoreObject = null;
        }

        ((PlcLanguages.BlockLogic.IIECPLObjectInternal)instructionImpl).CreateInstanceDataBlock(dbName, hasNamespace, true, ownDBnumber, ((IBusinessLogicObject)Block).CoreObject.GetParent());
      }
      #endregion

      return true;
    }

    /// <summary>
    /// Only non-TypeRef blocks that are neither deleted nor in the middle of being deleted may be
    /// removed.
    /// </summary>
    private static bool DataBlockCanBeDeleted(ICoreObject dataBlockCoreObject)
    {
      if (dataBlockCoreObject.IsTRef)
      {
        // We can't delete TypeRef data blocks here
        return false;
      }
      if (dataBlockCoreObject.IsDeleted || dataBlockCoreObject.IsDeleting)
      {
        // We can't and don't need to delete an already deleted or deleting data block.
        return false;
      }

      return true;
    }

    /// <summary>
    /// Creates a new operand converter
    /// </summary>
    /// <returns>A new operand converter an a specific context</returns>
    private IOperandTypeStringConverter GetNewOperandTypeStringConverter()
    {
      return BlockLogicExtractionInterface.CreateOperandTypeStringConverter(Block.PLC);
    }

    /// <summary>
    /// Returns the template data type name without namespace for the given instructions.
    /// </summary>
    /// <param name="instanceToUpdateInfo">Contains network and ui of the instruction.</param>
    /// <param name="instruction">The instruction to extract the data type name for (parent call).</param>
    /// <returns>Data type name for the given instruction.</returns>
    private string GetDataTypeName(IInstanceToUpdateInfo instanceToUpdateInfo, IInstruction instruction)
    {
      // The templates are built from the instruction usage at this network and UId, so the data
      // type name reflects that particular call.
      IInstructionTemplates instructionTemplates = BlockLogicExtractionInterface.CreateInstructionTemplates(GetNewOperandTypeStringConverter(), instruction, instanceToUpdateInfo.UId, instanceToUpdateInfo.NetId);
      if (instruction.LibraryElementServices == null) throw new NetException("Missing 'LibraryElementServices' at IInstruction ident.");
      return instruction.LibraryElementServices.GetDataTypeName(instructionTemplates.TemplateParameterNames, instructionTemplates.TemplateParameterOperandSoftwareTypes,
        instructionTemplates.TemplateOperationNames, instructionTemplates.TemplateOperationTypes, instruction.GetInstructionUsageForLocation(instanceToUpdateInfo.NetId, instanceToUpdateInfo.UId)?.PrivateCompilerSelector?.GetPrivateCompilerSelector());
    }

    #endregion Public/Internal Interface


    #region IIECStarInstanceUpdater interface implementation

    /// <summary>
    /// The interface method is called if static member variable at block interface block needs to be modified
    /// if the IEC signature is same during the change of instruction version
    /// </summary>
    /// <param name="typeName"> multinstance type name</param>
    /// <returns>list that includes the instruction related informations according to generic function instructions available in unique memory</returns>
    IUpdateInfoElement IIECStarInstanceUpdater.GetUpdateInfoElementForMultInstTypeName(string typeName)
    {
      return GetUpdateInfoElementForMultInstTypeName(typeName);
    }

    /// <summary>
    /// Method is called if static member variable at block interface block needs to be modified
    /// if the IEC signature is same during the change of instruction version
    /// </summary>
    /// <param name="typeName"> multinstance type name</param>
    /// <returns>list that includes the instruction related informations according to generic function instructions available in unique memory</returns>
    public IUpdateInfoElement GetUpdateInfoElementForMultInstTypeName(string typeName)
    {
      IUpdateInfoElement mInstElement = null;

      // On classic PLCs the lookup goes through the multi-instance name dictionary. On other PLCs
      // every ClassicSFCName list of the info table is searched. Both comparisons ignore case
      // using the invariant culture, and the first match wins.
      if (Block.PLC.IsClassicPLC)
      {
        // in case of a classic PLC, the update info is looked up by the multi-instance
        // type name, ignoring the case of the letters
        foreach (var element in PlusUniqueInstName)
        {
          if (string.Compare(element.Key, typeName, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
          {
            mInstElement = element.Value;
            break;
          }
        }
      }
      else
      {
        foreach (var updErrorDetailsElement in InfoElementTable)
        {
          if (updErrorDetailsElement.ClassicSFCName != null)
          {
            foreach (var element in updErrorDetailsElement.ClassicSFCName)
            {
              if (string.Compare(element, typeName, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
              {
                mInstElement = updErrorDetailsElement;
                break;
              }
            }
            // Once the inner loop has found a match, the outer loop is left too, so the first
            // matching table element is returned.
            if (mInstElement != null)
            {
              break;
            }
          }
        }
      }
      return mInstElement;
    }

    /// <summary>
    /// IsInstructionToUpdateTheInstanceType methods updates the multiinstances 
    /// </summary> 
    /// <param name="baseStatement">interface that includes Call information.</param>  
    /// <returns>true or false.</returns>
    public bool IsInstructionToUpdateTheInstanceType(IBaseStatement baseStatement)
    {
      if (baseStatement == null)
      {
        return false;
      }

      // Special case: Instance call instance used in a call statement directly after
      // a new instance type was decided and instance is immediately called afterwards
      // e.g. UPLOAD all in a BRIVOBEX program, or "via CALL"-Syntax "UPLOAD"(); all in an STL program.
      if (   baseStatement.Operands.Length == 2 
          && baseStatement.Operands[0] != null 
          && baseStatement.Operands[0].Operand is IInterfaceAccess 
          && baseStatement.Operands[1] == null)
      {
        IMember instanceMember = ((IInterfaceAccess)baseStatement.Operands[0].Operand).GetMember();
        string instanceType = instanceMember == null ? null : instanceMember.TypeName;

        if(string.IsNullOrEmpty(instanceType))
        {
          return false;
        }

        return GetUpdateInfoElementForMultInstTypeName(instanceType) != null;
      }

      // Standard instance call
      if (baseStatement.CallInfo == null)
      {
        return false;
      }

      // A standard instance call needs exactly two operands: the instruction first, then the
      // instance operand.
      if (baseStatement.Operands == null ||
         baseStatement.Operands.Length != 2 ||
         baseStatement.Operands[0] == null ||
         !(baseStatement.Operands[0].Operand is IInstruction) ||
         baseStatement.Operands[1] == null ||
         !(baseStatement.Operands[1].Operand is IOperand))
      {
        return false;
      }

      IOperand instanceIdent = (IOperand)baseStatement.Operands[1].Operand;
      IInstruction instructionIdent = (IInstruction)baseStatement.Operands[0].Operand;

      var templateParamNames = new List<string>();
      var templateParamTypes = new List<TypeClass>();
      var templateOperationNames = new List<string>();
      var templateOperationTypes = new List<string>();

      if (baseStatement.CallInfo.TemplateType != null && baseStatement.CallInfo.TemplateType.Count > 0)
      {
        foreach (var templateParam in baseStatement.CallInfo.TemplateType)
        {
          templateParamNames.Add(templateParam.Key);
          templateParamTypes.Add(templateParam.Value.TypeClass);
        }
      }
      if (baseStatement.CallInfo.TemplateOperation != null && baseStatement.CallInfo.TemplateOperation.Count > 0)
      {
        foreach (var templateOpStr in baseStatement.CallInfo.TemplateOperation)
        {
          templateOperationNames.Add(templateOpStr.Key);
          templateOperationTypes.Add(templateOpStr.Value);
        }
      }

      // CompileUnit.RefID is passed as the network id, together with the call's UId, to locate the
      // instruction usage.
      return IsInstructionToUpdateTheInstanceType(instanceIdent, instructionIdent, baseStatement.CallInfo.CompileUnit.RefID, baseStatement.CallInfo.UId);
    }
    #endregion

    #region IIECStarInstanceUpdaterForFLD
    /// <summary>
    /// This method checks if the multi-instance has to be updated in FLD.
    /// </summary>
    /// <param name="part">FLD part, containing call information</param>
    /// <returns>True if update is possible, false otherwise.</returns>
    public bool IsInstructionToUpdateTheInstanceType(IFLDPart part)
    {
      var InstrPart = part?.AsInstructionPart;

      if (InstrPart == null)
      {
        return false;
      }

      IOperand instanceIdent = InstrPart.DataBlock?.Operand;
      IInstruction instructionIdent = InstrPart.GenericInterface;

      // In FLD the instance comes from the part's data block operand, and the network id from the
      // net's compile unit.
      return IsInstructionToUpdateTheInstanceType(instanceIdent, instructionIdent, part.Net.Dependency.CompileUnit.RefID, part.UId);
    }
    #endregion

    /// <summary>
    /// This method checks if the multi-instance has to be updated.
    /// </summary>
    /// <param name="instanceIdent">The instance operand of the call.</param>
    /// <param name="instructionIdent">The called instruction.</param>
    /// <param name="netId">network ID for the instruction location.</param>
    /// <param name="uId">UID for the instruction location.</param>
    /// <returns>True if the instance type has to be updated, false otherwise.</returns>
    public bool IsInstructionToUpdateTheInstanceType(IOperand instanceIdent, IInstruction instructionIdent, int netId, int uId)
    {
      if (instanceIdent == null)
      {
        return false;
      }


      if (instructionIdent == null)
      {
        return false;
      }

      // Instructions that do not need an instance have no instance type to update.
      if (!instructionIdent.NeedsInstance())
      {
        return false;
      }

      // An instruction without a library id gives the empty Guid, which the check below turns away.
      Guid libraryId = instructionIdent.LibraryObjectId.Guid;

      if (object.Equals(libraryId, Guid.Empty))
      {
        return false;
      }

      // Only instructions whose library id is listed in the update table are candidates. All
      // others are left alone.
      if (!LibraryObjIdToCheck.Contains(libraryId))
      {
        return false;
      }

      //both instance and instruction is valid
      IUpdateInfoElement updInstElement = GetUpdateInfoElement(instructionIdent, netId, uId);

      // A missing table entry for these exact template parameters means this instruction version
      // needs no update.
      if (updInstElement == null || Block?.PLC == null)
      {
        return false;
      }

      ISplSwType dataType = instanceIdent.Type;

      // Classic PLCs match instances by SDT names, or by operand type class for business
      // parameters. Other PLCs match by classic SFC number or by upper-case SFC name.
      if (Block.PLC.IsClassicPLC)
      {
        if (dataType.TypeClass == TypeClass.StructuredType || dataType.TypeClass == TypeClass.ArrayOfStructDT || dataType.TypeClass == TypeClass.ObjectArrayOfUDT)
        {
          var fromPlusSDTName = updInstElement.PlusSDTName;
          var operandSDTName = string.Empty;
          if (fromPlusSDTName == null)
          {
            return false;
          }

          if (instanceIdent is IDBBlock)
          {
            // we have a const multi instance operand and need the type name of the instance DB
            IBlock dbBlock = ((IDBBlock)instanceIdent).GetBlockBL() as IBlock;
            if (dbBlock is IDataBlock)
            {
              var datablockType = ((IDataBlock)dbBlock).DatablockType;
              // Only classic instance data blocks qualify. Any other DB type behind a constant
              // operand never needs an update.
              if ((int)datablockType.Type != ClassicInstanceDataBlockTypeId)
              {
                return false;
              }
              operandSDTName = datablockType.OfType.Name;

              // Now check if we actually found a UDT (structured type)
              if (fromPlusSDTName.Any(sdtName => string.Equals(sdtName, operandSDTName, StringComparison.OrdinalIgnoreCase)))
              {
                return true;
              }
              return false;
            }
          }
          if (instanceIdent is IInterfaceAccess)
          {
            // we have a multi instance operand etc. within the interface and need the type name of structure type/SDT
            IInterfaceAccess multiInstance = instanceIdent as IInterfaceAccess;
            var member = ((ISimaticStorage)multiInstance)?.GetMember();
            operandSDTName = member?.TypeName;
            
            if (!string.IsNullOrWhiteSpace(operandSDTName))
            {
              
              // Now check if we actually found a UDT (structured type)
              if (fromPlusSDTName.Any(sdtName => string.Equals(sdtName, operandSDTName, StringComparison.OrdinalIgnoreCase)))
              {
                return true;
              }
            }
          }
        }
        else //business parameters
        {
          // Non-structured operands are updated only when their type class equals the single
          // PlusSDTOperandType of the entry.
          if ((new List<TypeClass>() { updInstElement.PlusSDTOperandType }).Contains(dataType.TypeClass))
          {
            return true;
          }
        }
      }
      else
      {
        // gets called in new WELRATOR/TIA
        var fromClassicSFCType = new List<int>() { updInstElement.ClassicSFCNumber };
        var fromClassicSFCName = updInstElement.ClassicSFCName;

        if (dataType.TypeClass == TypeClass.ObjectArrayOfUDT)
        {
          // Only the lower 16 bits of the type's Rid are compared with the classic SFC number. For
          // example, an Rid of 0x000A0010 is masked to 0x0010 (16), which matches a
          // ClassicSFCNumber of 16. The same rule applies to single instances and to arrays of
          // instances.
          if (fromClassicSFCType.Contains((int)dataType.Rid & 0xffff))
          {
            // this is an instance of a SFB, FB or an array of such
            return true;
          }
        }
        else if (dataType.TypeClass == TypeClass.ObjectDB)
        {
          // A single instance DB type uses the same lower-16-bit comparison against
          // ClassicSFCNumber as the array case above.
          if (fromClassicSFCType.Contains((int)dataType.Rid & 0xffff))
          {
            return true;
          }
        } 
        else if (dataType.TypeClass == TypeClass.StructuredType || 
          dataType.TypeClass == TypeClass.ArrayOfStructDT ||
          !instanceIdent.IsValid())
        {
          if (instanceIdent is IDBBlock dbInstance)
          {
            // we have a const multi instance operand and need the type name of the instance DB
            if (dbInstance.GetBlockBL() is IDataBlock dbBlock)
            {
              var datablockType = dbBlock.DatablockType;
              if (datablockType.Type != DatablockType.InstanceDataBlock)
              {
                return false;
              }

              // Now check if we actually found a UDT (structured type) and not just any data block
              if (fromClassicSFCName != null &&
                 fromClassicSFCName.Contains(datablockType.OfType.Name.ToUpperInvariant()))
              {
                return true;
              }
              return false;
            }
          }
          if (instanceIdent is IInterfaceAccess && 
            fromClassicSFCName != null && fromClassicSFCName.Contains(dataType.Name.ToUpperInvariant()))
          {
            return true;
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Method to get information about a specific instruction. This information can be used for a later call to
    /// <see cref="UpdateInstanceFromInstanceUpdateInfo" />.
    /// </summary>
    /// <param name="instanceIdentRefId">ident ref is for the instance.</param>
    /// <param name="instructionIdentRefId">ident ref is for the instruction.</param>
    /// <param name="netId">network ID for the instruction/"instance call" location.</param>
    /// <param name="uId">UID for the instruction/"instance call" location.</param>
    /// <returns>A new instance to update info object for the given instruction.</returns>
    public IInstanceToUpdateInfo GetNewInstanceToUpdateInfo(int instanceIdentRefId, int instructionIdentRefId, int netId, int uId)
    {
      return new InstanceToUpdateInfoClass 
      { 
        InstanceIdentRefId = instanceIdentRefId, 
        InstructionIdentRefId = instructionIdentRefId, 
        NetId = netId, 
        UId = uId 
      };
    }

    /// <summary>
    /// Builds the template parameters and operations of this specific usage (network and UId),
    /// because one library id can map to several table entries.
    /// </summary>
    private IUpdateInfoElement GetUpdateInfoElement(IInstruction instruction, int netId, int uId)
    {
      IInstructionTemplates instructionTemplates = BlockLogicExtractionInterface.CreateInstructionTemplates(GetNewOperandTypeStringConverter(), instruction, uId, netId);

      return GetUpdateInfoElement(
                  (Guid)instruction.LibraryObjectId,
                  instructionTemplates.TemplateParameterNames,
                  instructionTemplates.TemplateParameterOperandSoftwareTypes.Select(a => a.TypeClass).ToList(),
                  instructionTemplates.TemplateOperationNames,
                  instructionTemplates.TemplateOperationTypes);
    }

    /// <summary>
    /// Returns the first table entry with the same GUID whose parameter names, parameter types,
    /// operation names and operation types all match in order. It returns null for an empty GUID or
    /// one not listed.
    /// </summary>
    private IUpdateInfoElement GetUpdateInfoElement(Guid typeGuid, IList<string> paramNameP, IList<TypeClass> paramTypeP, IList<string> operationNameP, IList<string> operationTypeP)
    {
      if (object.Equals(typeGuid, Guid.Empty))
      {
        return null;
      }

      if (!LibraryObjIdToCheck.Contains(typeGuid))
      {
        return null;
      }

      //filtering the update info elements by GUID, after that using 
      //Linq SequenceEqual for equal match of the template information.
      IUpdateInfoElement returnValue = null;
      foreach (var element in InfoElementTable.Where(uInfoElement => uInfoElement.Guid.Equals(typeGuid)))
      {
        // SequenceEqual is sensitive to order and count, so the same templates listed in a
        // different order do not match.
        if (paramNameP.SequenceEqual(element.ParamNameP)
          && paramTypeP.SequenceEqual(element.ParamTypeP)
          && operationNameP.SequenceEqual(element.OperationNameP)
          && operationTypeP.SequenceEqual(element.OperationTypeP))
        {
          returnValue = element;
          break;
        }
      }

      return returnValue;
    }
  }
}
