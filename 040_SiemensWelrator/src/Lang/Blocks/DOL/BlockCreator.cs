/*
 * Creates code blocks, data blocks and user data types through the block service's legacy factory
 * interface, and finds free block numbers and unique names for them on one controller. Each
 * creation call first resolves a target folder with GetAppropriateFolder. Code and data blocks
 * also have their initial values adjusted by SetSymbolicAccessOnly before the service is called.
 * Number searches ask the service for the next or previous free number from a hint, then check the
 * answer against the ranges the controller description allows, retrying from a range edge when the
 * answer falls outside. All queries run against the controller target of the VELVOTROInfo given to
 * the constructor.
 */
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.ProgUnit;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;

namespace Siemens.Welrator.Lang.Blocks.DOL
{
  /// <summary>
  /// Implementation of the Block Factory. 
  /// Provides functions to create and init Blocks and UDTs.
  /// </summary>
  internal sealed class BlockCreator : IBlockFactory, IBlockFactorySupport
  {
    /// <summary>
    /// Obtained once at construction and cast to IBlockFactoryLegacy at each use; creation, naming
    /// and number searches all go through it.
    /// </summary>
    private readonly IBlockService m_BlockService;

    private VELVOTROInfo Plc { get; }

    /// <summary>
    /// Context object for every name and number query, so searches cover the whole controller
    /// rather than one folder or unit.
    /// </summary>
    private ICoreObject ControllerTarget => Plc.ControllerTarget;

    public BlockCreator(VELVOTROInfo plc)
    {
      if (plc == null)
        throw new System.ArgumentNullException(nameof(plc));

      Plc = plc;
      m_BlockService = plc.Services.Get<IBlockService>();
    }

    /// <inheritdoc />
    ICodeBlock IBlockFactory.CreateCodeBlock(string name, BlockClass type, ProgrammingLanguage language, bool symbolicAccessOnly,
      int number, ICoreObject folder, NameObjectCollection initialValues)
    {
      // Passed by ref: when the block must allow non-symbolic access on a non-classic controller,
      // a null collection is replaced here and the new one reaches the service call below.
      SetSymbolicAccessOnly(ref initialValues, symbolicAccessOnly);

      return ((IBlockFactoryLegacy)m_BlockService).CreateCodeblock(GetAppropriateFolder(folder, SplFolder.ProgramBlocks), name, 
        type, number, language, 
        initialValues);
    }

    /// <inheritdoc />
    IDataBlock IBlockFactory.CreateDataBlock(string name, bool symbolicAccessOnly, int number, ICoreObject folder, NameObjectCollection initialValues)
    {
      SetSymbolicAccessOnly(ref initialValues, symbolicAccessOnly);

      // Data blocks always get the DB language and use the same folder choice as code blocks.
      return ((IBlockFactoryLegacy)m_BlockService).CreateDatablock(GetAppropriateFolder(folder, SplFolder.ProgramBlocks), name, 
        number, null, ProgrammingLanguage.DB, initialValues);
    }

    /// <inheritdoc />
    IUserDataType IBlockFactory.CreateUserDataType(string name, int number, ICoreObject folder, NameObjectCollection initialValues)
    {
      var udt = ((IBlockFactoryLegacy)m_BlockService).CreateUserDataType(GetAppropriateFolder(folder, SplFolder.PlcDataTypes), name, initialValues);
      // -1 keeps whatever number the service gave the new type; any other number is written
      // afterwards, because the legacy creation call takes no number; a null result is returned
      // untouched.
      if (udt != null && number != -1)
      {
        udt.CoreObject.GetAttributeSet<IGeneralBlockSourceData>().Number = number;
      }

      return udt;
    }

    /// <summary>
    /// Resolves where a new object goes: an object of exactly the folder type is used directly; a
    /// unit object is mapped by name to its programming unit and that unit's standard subfolder is
    /// used; null, the controller target, any other type, or an unknown unit name falls back to the
    /// subfolder with a null unit.
    /// </summary>
    private ICoreObject GetAppropriateFolder(ICoreObject folderOrUnit, SplFolder subFolder)
    {
      ISwUnit programmingUnit = null;

      if (folderOrUnit != null && !folderOrUnit.IsTypeOf(ControllerTargetData.FullName))
      {
        var objType = folderOrUnit.GetObjectType().Id;
        if (folderOrUnit.IsExactTypeOf(FolderData.TypeId))
        {
          // create the object directly in the folder
          return folderOrUnit;
        }

        if (objType == UnitData.TypeId)
        {
          // If the unit manager is null or knows no unit of that name, programmingUnit stays null
          // and the default subfolder is chosen.
          programmingUnit = Plc.UnitManager?.FindUnit(folderOrUnit.GetName());
        }
      }

      return Plc.GetFolder(subFolder, programmingUnit);
    }

    /// <summary>
    /// Writes only when access must not be symbolic-only on a non-classic controller, then forces
    /// OnlySymbolicAccess to false, overriding a value the caller supplied; otherwise the
    /// collection is left as is, possibly null.
    /// </summary>
    private void SetSymbolicAccessOnly(ref NameObjectCollection initialValues, bool symbolicAccessOnly)
    {
      if (symbolicAccessOnly || Plc.IsClassicPLC)
        return;

      if (initialValues == null)
        initialValues = new NameObjectCollection();

      initialValues["OnlySymbolicAccess"] = false;
    }

    string IBlockFactorySupport.GetUniqueName(string proposedName, BlockClass mergeWithTRefOfBlockType, ISwUnit swUnit)
    {
      // Unknown selects the overload without a type; any other class is cast to ExtendedBlockType,
      // which depends on the two enums sharing numeric values.
      if (mergeWithTRefOfBlockType != BlockClass.Unknown)
        // Check if a block with the same name and the same type (as mergeWithTRefOfBlockType) is already existing in the PLC.
        return ((IBlockFactoryLegacy)m_BlockService).GetUniqueName(GetContext(), proposedName,
          (ExtendedBlockType) mergeWithTRefOfBlockType);
      return ((IBlockFactoryLegacy)m_BlockService).GetUniqueName(GetContext(), proposedName);
    }

    private ICoreObject GetContext()
    {
      // Use controller target as context object
      return ControllerTarget;
    }

    /// <inheritdoc />
    int IBlockFactorySupport.GetNextFreeBlockNumber(BlockClass type, int fromNumber, string obSubType)
    {
      // OB numbers depend on per-OB-type ranges and go to NextFreeBlockNumberOB; the other listed
      // classes use one range per class from the controller's edit attributes; any other class
      // throws.
      switch (type)
      {
        case BlockClass.OB:
          return NextFreeBlockNumberOB(fromNumber, obSubType);
        case BlockClass.FC:
        case BlockClass.FB:
        case BlockClass.DB:
        case BlockClass.DB_TO:
        case BlockClass.DB_Instance:
        case BlockClass.UDT:
          var range = Plc.MDD.EditAttributes.GetBlockNumberRange(type);

          // get next free number
          fromNumber = ((IBlockFactoryLegacy)m_BlockService).GetNextFreeBlockNumber(ControllerTarget, type, fromNumber);

          // Example: range 1 to 599, hint 598, and the service answers 600 because 598 and 599 are
          // taken; 600 is outside, so the search restarts at 1, and -1 results only if nothing
          // free lies in the range from its minimum either.
          if (range.Contains(fromNumber))
          {
            return fromNumber;
          }

          // did not find free number within range. try again and start at MinValue.
          fromNumber = ((IBlockFactoryLegacy)m_BlockService).GetNextFreeBlockNumber(ControllerTarget, type, range.MinValue);
          if (!range.Contains(fromNumber))
          {
            return -1; // failed
          }

          return fromNumber;
      }

      throw new System.ArgumentOutOfRangeException(nameof(type));
    }

    /// <summary>
    /// Looks for a free OB number that fits one of the number ranges of the given OB type,
    /// repeating the service search until an answer lands inside a range.
    /// </summary>
    private int NextFreeBlockNumberOB(int fromNumber, string obSubType)
    {
      // for classic controller no additional checks needed for block numbers
      if (Plc.IsClassicPLC)
      {
        // Returns the hint unchanged, without asking the service whether it is free.
        return fromNumber;
      }

      if (obSubType == null)
        throw new System.ArgumentNullException(nameof(obSubType));

      // Keeps the text after the first dot; with no dot IndexOf gives -1 and the whole string is
      // kept.
      int dot = obSubType.IndexOf('.');
      obSubType = obSubType.Substring(dot + 1);
      var obtype = Plc.MDD.OBTypes[obSubType];
      string typeName = obtype?.TypeName;

      // An unknown OB type or one without a type name also returns the hint unchanged.
      if (string.IsNullOrEmpty(typeName))
        return fromNumber;

      // Raises the hint to the first range's minimum; assumes Numbers holds at least one range.
      fromNumber = System.Math.Max(fromNumber, (int)obtype.Numbers[0].minimum);

      int loopCount = 0;
      bool wrapped = false;
      int rangeVal = 0;
      int minVal = int.MaxValue;

      // rangeVal is 0 until the first pass reads the ranges, so the loop runs at least once and
      // then at most the largest maximum plus one times; if every number in every range stays
      // taken, it ends with -1.
      while (loopCount <= rangeVal)
      {
        loopCount++;
        fromNumber = ((IBlockFactoryLegacy)m_BlockService).GetNextFreeBlockNumber(ControllerTarget, BlockClass.OB, fromNumber);

        // Ranges are tested in list order, and a raise made by an earlier range affects later
        // tests. Example: ranges 10–10 and 20–25 with 10 taken; the service answers 11, which is
        // above the first range and below the second, so fromNumber becomes 20 with wrapped set,
        // and the next pass returns 20 if it is free.
        foreach (MinMax minmax in obtype.Numbers)
        {
          // check if insert is applicable in minmax range
          if (fromNumber >= minmax.minimum && fromNumber <= minmax.maximum)
          {
            return fromNumber;
          }

          // if fromNumber too small search again for OB number in getNumbersinRange[0] - getNumbersinRange[1]
          if (fromNumber < minmax.minimum)
          {
            wrapped = true;
            fromNumber = (int)minmax.minimum;
          }

          // search last maximum
          if (rangeVal < (int)minmax.maximum)
          {
            rangeVal = (int)minmax.maximum;
          }

          // search first minimum
          if (minVal > (int)minmax.minimum)
          {
            minVal = (int)minmax.minimum;
          }
        }

        // search from minValue again
        if (!wrapped)
        {
          // Not wrapped means the answer lay above every range, so the search restarts at the
          // smallest minimum; example: one range 30–38, hint 50 free, answer 50, next pass
          // searches from 30.
          fromNumber = minVal;
        }
        else
        {
          // After a wrap fromNumber already holds a range minimum; clearing the flag lets the next
          // pass judge its own result.
          wrapped = false;
        }
      }

      return -1; // failed
    }

    /// <inheritdoc />
    int IBlockFactorySupport.GetPreviousFreeBlockNumber(BlockClass type, int fromNumber, string obSubType)
    {
      switch (type)
      {
        case BlockClass.OB: return PreviousFreeBlockNumberOB(fromNumber, obSubType);
        case BlockClass.FC:
        case BlockClass.FB:
        case BlockClass.DB:
        case BlockClass.DB_TO:
        case BlockClass.DB_Instance:
        case BlockClass.UDT:
          var range = Plc.MDD.EditAttributes.GetBlockNumberRange(type);

          // get previous free number
          fromNumber = ((IBlockFactoryLegacy)m_BlockService).GetPreviousFreeBlockNumber(ControllerTarget, type, fromNumber);

          // Mirror of the forward search: an answer outside the range triggers one retry from
          // MaxValue, and -1 means nothing free lies in the range searching down from the top.
          if (range.Contains(fromNumber))
          {
            return fromNumber;
          }

          // did not find free number within range. try again and start at MaxValue.
          fromNumber = ((IBlockFactoryLegacy)m_BlockService).GetPreviousFreeBlockNumber(ControllerTarget, type, range.MaxValue);
          if (!range.Contains(fromNumber))
          {
            return -1; // failed
          }

          return fromNumber;
      }

      throw new System.ArgumentOutOfRangeException(nameof(type));
    }

    /// <summary>
    /// Downward counterpart of NextFreeBlockNumberOB with the same subtype parsing and early
    /// returns, but the hint is not clamped, ranges are tested from last to first, an answer above
    /// a range drops to that range's maximum, and an unwrapped pass restarts from the largest
    /// maximum.
    /// </summary>
    private int PreviousFreeBlockNumberOB(int fromNumber, string obSubType)
    {
      // for classic controller no additional checks needed for block numbers
      if (Plc.IsClassicPLC)
      {
        return fromNumber;
      }

      if (obSubType == null)
        throw new System.ArgumentNullException(nameof(obSubType));

      int dot = obSubType.IndexOf('.');
      obSubType = obSubType.Substring(dot + 1);
      var obType = Plc.MDD.OBTypes[obSubType];
      string typeName = obType?.TypeName;

      // when not available, there are no additional checks needed
      if (string.IsNullOrEmpty(typeName))
        return fromNumber;

      int loopCount = 0;
      bool wrapped = false;
      int rangeVal = 0;
      int minVal = int.MaxValue;

      while (loopCount <= rangeVal)
      {
        loopCount++;
        fromNumber = ((IBlockFactoryLegacy)m_BlockService).GetPreviousFreeBlockNumber(ControllerTarget, BlockClass.OB, fromNumber);

        for (int i = obType.Numbers.Count - 1; i >= 0; i--)
        {
          MinMax minmax = obType.Numbers[i];

          // check if insert is applicable in minmax range
          if (fromNumber >= minmax.minimum && fromNumber <= minmax.maximum)
          {
            return fromNumber;
          }

          // if fromNumber too large search again for OB number in getNumbersinRange[0] - getNumbersinRange[1]
          if (fromNumber > minmax.maximum)
          {
            // Example: one range 30–38 and hint 50 free; the answer 50 is above 38, so fromNumber
            // becomes 38 and the next pass asks for the previous free number from 38.
            wrapped = true;
            fromNumber = (int)minmax.maximum;
          }

          // search last maximum
          if (rangeVal < (int)minmax.maximum)
          {
            rangeVal = (int)minmax.maximum;
          }

          // search first minimum
          if (minVal > (int)minmax.minimum)
          {
            minVal = (int)minmax.minimum;
          }
        }

        // search previous from max value again
        if (!wrapped)
        {
          // The answer lay below every range; rangeVal now holds the largest maximum, so the
          // search restarts from the top.
          fromNumber = rangeVal;
        }
        else
        {
          wrapped = false;
        }
      }

      return -1; // failed
    }
  }
}
