namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair
{
  using System.Collections.Generic;

  using System.Linq;

  using Siemens.Automation.Basics.Collections.Generic;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Welrator.Lang.BlockInterface.Common;
  using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
  using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
  using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
  using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
  using Siemens.Welrator.Lang.Model.Structures;
  using Siemens.Welrator.PlcLanguages.BlockLogic;
  using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

  using BlockTypeFamily=Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block.BlockTypeFamily;

  /// <summary>
  /// Contains functionality for checking and repairing the struct depth of block parts.
  /// </summary>
  internal class CheckRepairStructDepth
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="CheckRepairStructDepth"/> class.
    /// </summary>
    /// <param name="declaration">The declaration.</param>
    /// <param name="logger">The logger.</param>
    /// <param name="repair">if set to <c>true</c> then errors will be repaired.</param>
    /// <param name="isProjectConvertActive">Is a project conversion active.</param>
    public CheckRepairStructDepth(IDeclaration declaration, Logger logger, bool repair, bool isProjectConvertActive)
    {
      this.Declaration = declaration ?? throw new System.ArgumentNullException("declaration");
      this.Logger = logger ?? throw new System.ArgumentNullException("logger");
      this.Repair = repair;
      this.IsProjectConvertActive = isProjectConvertActive;
      this.Result = true;
    }

    /// <summary>
    /// Gets the declaration.
    /// </summary>
    /// <value>
    /// The declaration.
    /// </value>
    private IDeclaration Declaration { get; }

    /// <summary>
    /// Gets the logger.
    /// </summary>
    /// <value>
    /// The logger.
    /// </value>
    private Logger Logger { get; }

    /// <summary>
    /// Gets a value indicating whether errors will be repaired.
    /// </summary>
    /// <value>
    ///   <c>true</c> if in repair mode; otherwise, <c>false</c>.
    /// </value>
    private bool Repair { get; }

    /// <summary>
    /// Gets a value indicating whether a project conversion is active.
    /// </summary>
    private bool IsProjectConvertActive { get; }

    /// <summary>
    /// Determines whether the declaration is a block/IDB from the system library.
    /// </summary>
    private bool FromSystemLibrary => this.Declaration.IsLibraryBlockOrIDB;

    /// <summary>
    /// Gets or sets the result.
    /// </summary>
    private bool Result { get; set; }

    /// <summary>
    /// Checks and repairs the struct depth of the block part.
    /// </summary>
    /// <param name="checkedRootParts">Used to indicate checked parts.</param>
    /// <returns>
    /// Returns true if no error occured or all errors could be repaired; otherwise, false.
    /// </returns>
    public bool CheckRepair(PEHashSet<ICoreObject> checkedRootParts)
    {
      // Declarations that cannot be checked count as consistent, so the caller's overall result is
      // not affected.
      if (!this.CanCheckStructDepth())
      {
        return true;
      }

      IXmlPartRoot rootPart = this.Declaration.RootPart;
      // A root part shared by several declarations is checked only once per run; a null set
      // disables this de-duplication.
      if (checkedRootParts?.Contains(rootPart.PartCoreObject) == true)
      {
        return true;
      }

      IEnumerable<ILine> sectionLines = CheckRepairStructDepth.EnumerateLines(rootPart);
      ushort expectedDepth = this.CalculateStructDepthOverLines(sectionLines, checkedRootParts);

      ushort storedDepth = rootPart.PartData.OffsetInfo.StructDepth;
      if (storedDepth != expectedDepth)
      {
        // True when the stored depth is larger than the recalculated one, e.g. stored 5 and
        // expected 3.
        bool isDepthGreater = expectedDepth < storedDepth;
        // Library blocks are never repaired; otherwise repair needs either an active project
        // conversion or an FB whose stored depth is too large.
        bool isRepairActive = this.Repair
                              && !this.FromSystemLibrary
                              && (this.IsProjectConvertActive
                                  || (isDepthGreater && this.Declaration.BlockTypeFamily == BlockTypeFamily.Fbt));

        // Allow to set struct depth > 16Kb - we will generate an error during download
        VELVOTROInfo plc = this.Declaration.BlockLogicObject.PLC;
        // A too-small stored depth of 16384 or more that cannot be repaired is reported like a
        // too-large one, so the depth limit is left to be enforced at download.
        if (!isDepthGreater && !isRepairActive
            && expectedDepth >= 16384
            && plc.Environment == Blocks.DOLExternal.TargetEnvironment.AllowedAfterAnalyze)
        {
          isDepthGreater = true;
        }

        this.Logger.LogInvalidStructDepth(this.Declaration.CoreObject, storedDepth, expectedDepth, isDepthGreater, isRepairActive);
        if (!isRepairActive)
        {
          this.Result = false;
        }
        else
        {
          // Clears the conversion-only type flag before the new depth is written, so both changes
          // reach storage together.
          UpdateTypeFlags(rootPart);
          rootPart.OffsetStorage.RepairStructDepth(expectedDepth);
        }
      }
      else if (UpdateTypeFlags(rootPart))
      {
        rootPart.OffsetStorage.RepairStructDepth(expectedDepth);
      }

      // Recorded even on failure, so the same root part is not checked and logged again in this
      // run.
      checkedRootParts?.Add(rootPart.PartCoreObject);
      return this.Result;
    }

    /// <summary>
    /// Determines whether struct depth can be checked for the declaration.
    /// </summary>
    private bool CanCheckStructDepth()
    {
      if (this.Declaration.IsInstanceDB)
      {
        // ISDBs are not supported
        return false;
      }

      if (this.Declaration.BlockTypeFamily == BlockTypeFamily.InterfaceDescription)
      {
        // Ignore Keyword-UDTs
        return false;
      }

      if (!this.IsProjectConvertActive)
      {
        // Outside conversion, a declaration without computed offsets has no reliable stored depth
        // to compare against.
        if (!this.Declaration.HasOffsets)
        {
          return false;
        }

        if (((IDeclarationBuilder)this.Declaration).Has(InterfaceState.OffsetsNotCalculated))
        {
          return false;
        }

        if (!this.Declaration.RootPart.HasOffsetsByTypeFlags)
        {
          return false;
        }
      }

      var block = this.Declaration.BlockLogicObject as IBlock;
      if (block != null && InternalUtilities.IsCodedFailsafeBlock(block))
      {
        // Ignore fail-safe blocks
        return false;
      }

      return true;
    }

    /// <summary>
    /// Calculates the struct depth of the lines recursively.
    /// </summary>
    /// <param name="lines">The lines to get struct depth for.</param>
    /// <param name="checkedRootParts">Used to indicate checked parts.</param>
    /// <returns>Returns the structure depth of the lines.</returns>
    private ushort CalculateStructDepthOverLines(IEnumerable<ILine> lines, PEHashSet<ICoreObject> checkedRootParts)
    {
      // Starts at 1, so a part with no counted lines still has depth 1.
      ushort maxDepth = 1;

      foreach (ILine line in lines)
      {
        IXmlStructuralPartBase currentPart = line.ChildrenPart;
        // Lines without a child part and overlay lines add no nesting of their own.
        if (currentPart == null || Utilities.IsOverlay(line))
        {
          continue;
        }

        if (line.MemberID.Depth == 1 && line.Section == Section.VariableInOut && line.TypeData.IsComplexType())
        {
          // Remark: struct depth of class parts is 'unknown'
          continue;
        }

        if (line.MemberID.Depth == 1 && this.FromSystemLibrary && (line.Section == Section.Value || line.Section == Section.Input) && ((XmlPartLine)line).ParameterAccess != ParameterAccess.Full)
        {
          // Systemblock without parameters access
          continue;
        }

        // By default the child's stored depth is trusted; only the branches below recalculate it.
        ushort structDepth = currentPart.StructDepth;
        if (line.TypeData.IsPlainStruct())
        {
          // Recursion happens first so that inner structs are repaired before their parent depth
          // is compared.
          structDepth = this.CalculateStructDepthOverLines(currentPart.LineCollection, checkedRootParts);
          this.CheckRepairSubPartStructDepth(structDepth, currentPart, this.Repair && !this.FromSystemLibrary);
        }
        else if (line.IsSection)
        {
          structDepth = this.CalculateStructDepthOverLines(currentPart.LineCollection, checkedRootParts);
          if (!this.FromSystemLibrary && line.Section == Section.ExternalInstance
              && !currentPart.MemberContext.GenerateOffsets1200V3 && !currentPart.StorageRootPart.Has(InterfaceContext.Offsets120VerBit))
          {
            // Both operands are the same, so unlike the struct branch this repairs library blocks
            // too.
            this.CheckRepairSubPartStructDepth(structDepth, currentPart, this.Repair && this.Repair);
          }
          else
          {
            if (UpdateTypeFlags(currentPart))
            {
              currentPart.PartData.OffsetInfo = currentPart.OffsetInfo;
            }
          }
        }
        else if (line.Id == 49u)
        {
          structDepth = this.CalculateStructDepthOverLines(currentPart.LineCollection, checkedRootParts);
          if (UpdateTypeFlags(currentPart))
          {
            currentPart.PartData.OffsetInfo = currentPart.OffsetInfo;
          }
        }
        else if (this.IsProjectConvertActive && !line.TypeData.IsLibraryType)
        {
          // Root-parts of exported external types might not be generated recursively in all cases.
          structDepth = this.CheckRepairExternalDepthDuringConvert(currentPart, checkedRootParts);
        }

        // Section lines only group members and do not add a nesting level; every other line adds
        // one for itself, e.g. a struct of depth 2 yields 3.
        if (!line.IsSection)
        {
          ++structDepth;
        }

        maxDepth = System.Math.Max(structDepth, maxDepth);
      }

      return maxDepth;
    }

    /// <summary>
    /// Checks and repairs the struct depth of a particular part.
    /// </summary>
    /// <param name="subPartDepth">The calculated depth of the sub part.</param>
    /// <param name="subPart">The sub part.</param>
    /// <param name="repair">True, if repair mode is enabled otherwise false.</param>
    private void CheckRepairSubPartStructDepth(ushort subPartDepth, IXmlStructuralPartBase subPart, bool repair)
    {
      if (subPartDepth != subPart.StructDepth)
      {
        // Virtual parts have no core object of their own, so the error is reported on the
        // declaration.
        ICoreObject obj = subPart.IsVirtual ? this.Declaration.CoreObject : subPart.PartCoreObject;
        this.Logger.LogInvalidStructDepth(obj, subPart.StructDepth, subPartDepth, true, repair);
        if (!repair)
        {
          this.Result = false;
          return;
        }

        this.SetStructDepth(subPart, subPartDepth);
      }
      else
      {
        if (UpdateTypeFlags(subPart))
        {
          subPart.PartData.OffsetInfo = subPart.OffsetInfo;
        }
      }
    }

    /// <summary>
    /// Checks and repairs the struct depth of an external type part.
    /// </summary>
    /// <param name="externalRoot">The external root-part.</param>
    /// <param name="checkedRootParts">Used to indicate checked parts.</param>
    private ushort CheckRepairExternalDepthDuringConvert(IXmlStructuralPartBase externalRoot, PEHashSet<ICoreObject> checkedRootParts)
    {
      // An external root already handled is not recalculated; its in-memory offset info is
      // reloaded from the stored part data and its depth reused.
      if (checkedRootParts?.Contains(externalRoot.PartCoreObject) == true)
      {
        // Ensure we have correct offset information.
        externalRoot.OffsetInfo = externalRoot.PartData.OffsetInfo;
        return externalRoot.StructDepth;
      }

      IEnumerable<ILine> sectionLines = CheckRepairStructDepth.EnumerateLines(externalRoot);
      ushort depth = this.CalculateStructDepthOverLines(sectionLines, checkedRootParts);
      // During conversion the external root is always repaired, independent of the repair flag.
      if (depth != externalRoot.StructDepth)
      {
        this.SetStructDepth(externalRoot, depth);
      }

      checkedRootParts?.Add(externalRoot.PartCoreObject);
      return depth;
    }

    private void SetStructDepth(IXmlStructuralPartBase subPart, ushort structDepth)
    {
      // The type flag is cleared before the depth is set, so the offset info copied afterwards
      // carries both changes.
      UpdateTypeFlags(subPart);
      subPart.StructDepth = structDepth;
      subPart.PartData.OffsetInfo = subPart.OffsetInfo;
    }

    private bool UpdateTypeFlags(IXmlStructuralPartBase part)
    {
      // The TypesUpdated flag is handled only during project conversion; otherwise nothing changes
      // and false is returned.
      if (!this.IsProjectConvertActive)
      {
        return false;
      }

      if (!part.TypeFlags.Has(TypeFlags.TypesUpdated))
      {
        return false;
      }

      // The flag is no longer required as of now.
      part.TypeFlags = (TypeFlags)((ushort)part.TypeFlags & ~(ushort)TypeFlags.TypesUpdated);

      // in-memory only parts do not need to mark as dirty.
      if (!(part.MemberContext is MemberContextShadow))
      {
        // Only persistent parts are marked dirty, since shadow parts live only in memory.
        part.SetDirty(true);
      }

      return true;
    }

    private static IEnumerable<ILine> EnumerateLines(IXmlStructuralPartBase root)
    {
      if (root is XmlBlockPart)
      {
        // Block parts are filtered by section, while type parts expose their lines directly.
        return CheckRepairStructDepth.EnumerateSections(root.LineCollection);
      }

      return root.LineCollection;
    }

    private static IEnumerable<ILine> EnumerateSections(IEnumerable<ILine> sections)
    {
      // Output and constant sections do not count towards the stored struct depth.
      return sections.Where(section => section.Section != Section.VariableOutput && section.Section != Section.Constant);
    }
  }
}
