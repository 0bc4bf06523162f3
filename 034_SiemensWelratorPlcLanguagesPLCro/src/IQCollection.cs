namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
  using Siemens.Automation.Basics;
  using Siemens.Automation.Basics.DataBinding;
  using Siemens.Automation.DomainServices;
  using Siemens.Automation.DomainServices.StructureProvider;
  using Siemens.Automation.FrameApplication.FindReplace;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.ObjectFrame.Extensions;
  using Siemens.Automation.UI.Controls;
  using Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
  using Siemens.Welrator.Lang.Model.Idents;
  using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;
  using Siemens.Welrator.Lang.Tags.LegacySupport;
  using Siemens.Welrator.PlcLanguages.PLCrossRef.HardwareInfo;
  using Siemens.Welrator.PlcLanguages.PLCrossRef.IdentInfo.ImplUsingIdentManager;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using OperandWidth = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth;
  using IoType = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.IoType;

  /// <summary>
  /// Implements the domain grid object collection for the PLC Cross Reference.
  /// </summary>
  internal class IQCollection : CollectionBase
  {
    /// <summary>
    /// The input address range.
    /// </summary>
    private const int s_RangeInput = 1;

    /// <summary>
    /// The peripheral input address range.
    /// </summary>
    private const int s_RangePInput = 7;

    /// <summary>
    /// The output address range.
    /// </summary>
    private const int s_RangeOutput = 2;

    /// <summary>
    /// The peripheral output address range.
    /// </summary>
    private const int s_RangePOutput = 8;

    /// <summary>
    /// The tag structures per address range.
    /// </summary>
    private readonly Dictionary<int, List<IQMStructure>> m_Tags;

    /// <summary>
    /// The input hardware collection.
    /// </summary>
    private readonly SortedList<int, IDictionary<IPropertyContainer, ObjectId>> m_HWInputColl;

    /// <summary>
    /// The output hardware collection.
    /// </summary>
    private readonly SortedList<int, IDictionary<IPropertyContainer, ObjectId>> m_HWOutputColl;

    /// <summary>
    /// The delimiters of the filter string.
    /// </summary>
    private readonly char[] m_DelimiterArray = new char[1] { ';' };

    /// <summary>
    /// The input's hardware addresses.
    /// </summary>
    private IDictionary<ObjectId, IEnumerable<IPropertyContainer>> m_HWInputAddresses;

    /// <summary>
    /// The output's hardware addresses.
    /// </summary>
    private IDictionary<ObjectId, IEnumerable<IPropertyContainer>> m_HWOutputAddresses;

    /// <summary>
    /// A backing field for input/output filterlogic.
    /// </summary>
    private IQMFilterLogic m_FilterLogic;

    /// <summary>
    /// Initializes a new instance of the <see cref="IQCollection"/> class.
    /// </summary>
    /// <param name="policy">
    /// The policy.
    /// </param>
    /// <param name="fi">
    /// The frame information.
    /// </param>
    /// <param name="iqFactory">
    /// The IQFactory.
    /// </param>
    internal IQCollection(string policy, FrameInformation fi, IQFactory iqFactory)
      : base(policy, fi)
    {
      if (fi != null)
      {
        this.IQFactory = iqFactory;

        this.WarningIcon = fi.WarningIcon;

        this.m_ToolTipInfo = new ToolTipInfo
        {
          AccessibleName = "m_ToolTip"
        };

        this.FilterLogic = new IQMFilterLogic();
      }

      // Only the input and output keys exist. Every lookup into m_Tags must be guarded to these
      // two ranges, or it throws.
      this.m_Tags = new Dictionary<int, List<IQMStructure>>
      {
        {
          s_RangeInput,
          new List<IQMStructure>()
        },
        {
          s_RangeOutput,
          new List<IQMStructure>()
        }
      };
      this.m_HWInputColl = new SortedList<int, IDictionary<IPropertyContainer, ObjectId>>();
      this.m_HWOutputColl = new SortedList<int, IDictionary<IPropertyContainer, ObjectId>>();
    }

    /// <summary>
    /// Gets or sets the filter logic.
    /// </summary>
    private IQMFilterLogic FilterLogic
    {
      get
      {
        return this.m_FilterLogic;
      }

      set
      {
        this.m_FilterLogic = value;
      }
    }

    /// <summary>
    /// Gets or sets the IQFactory.
    /// </summary>
    private IQFactory IQFactory { get; set; }

    /// <summary>
    /// Executes the query and fills the grid objects of the inputs and outputs.
    /// </summary>
    public override void ExecuteQuery()
    {
      // The query stops while the target program is missing or being deleted.
      if (this.IQFactory.FrameInformation.TargetProgram == null || this.IQFactory.FrameInformation.TargetProgram.IsDeleted || this.IQFactory.FrameInformation.TargetProgram.IsDeleting)
      {
        return;
      }

      if (this.Filter == null)
      {
        return;
      }

      // Filter settings must be parsed first. The view and assignment checks below read them.
      this.FilterLogic.CreateFilterSettings(this.Filter);
      if (!this.FilterLogic.ViewFilterOptions.FreeHardwareAddresses && !this.FilterLogic.ViewFilterOptions.UsedAddresses)
      {
        return;
      }

      if (!this.FilterLogic.AssignmentFilterObject.InputChecked && !this.FilterLogic.AssignmentFilterObject.OutputChecked)
      {
        return;
      }

      // The mnemonic has to be loaded before rows are built, because every IQMObject takes it.
      this.GetMnemonic();
      this.GetIQMTags();

      List<IQMStructure> outputList = null;
      List<IQMStructure> inputList = null;
      bool hasErrorIcon = false;

      if (this.FilterLogic.AssignmentFilterObject.InputChecked)
      {
        if (this.m_Tags[s_RangeInput] != null && this.m_Tags[s_RangeInput].Count != 0)
        {
          // The filter values are converted for the range before its rows are built, so input and
          // output each use their own values.
          this.FilterLogic.TransformFilterValues(SimaticAddressRange.PE);
          inputList = this.MakeDomainGridObjects(this.m_Tags[s_RangeInput]);
          // hasErrorIcon is overwritten for each range, so the warning reflects the range just
          // processed.
          var hwStructures = this.GetListOfHwStructures(inputList, SimaticAddressRange.PE, out hasErrorIcon, 0);
          // Raw tags are cleared after conversion, so the next query starts from an empty list.
          this.m_Tags[s_RangeInput].Clear();
          inputList.AddRange(hwStructures);
        }

        this.SetGridAttributes(inputList);
        if (hasErrorIcon)
        {
          this.SetWarningIcon();
        }
      }

      if (this.FilterLogic.AssignmentFilterObject.OutputChecked)
      {
        if (this.m_Tags[s_RangeOutput] != null && this.m_Tags[s_RangeOutput].Count != 0)
        {
          this.FilterLogic.TransformFilterValues(SimaticAddressRange.PA);
          outputList = this.MakeDomainGridObjects(this.m_Tags[s_RangeOutput]);
          var hwStructures = this.GetListOfHwStructures(outputList, SimaticAddressRange.PA, out hasErrorIcon, 0);
          this.m_Tags[s_RangeOutput].Clear();
          outputList.AddRange(hwStructures);
        }

        this.SetGridAttributes(outputList);
        if (hasErrorIcon)
        {
          this.SetWarningIcon();
        }

        this.FilterLogic.CreateObjectsForViewOptionsFilter(outputList);
      }
    }

    /// <summary>
    /// Looks up the grid object which references a core object matching the find information.
    /// </summary>
    /// <param name="findInfos">
    /// The find information.
    /// </param>
    /// <returns>
    /// The matching grid object or null.
    /// </returns>
    public override IDomainGridObject Lookup(object findInfos)
    {
      var findInfoDictionary = findInfos as IDictionary<FindReplaceDataContainerDefault, IDomainGridObject>;
      if (findInfoDictionary != null && findInfoDictionary.Count == 1)
      {
        FindReplaceDataContainerDefault findReplaceData = null;
        IDomainGridObject gridObject = null;
        int startIndex = 0;
        // A single entry is expected. Its key is the search request, and its value is the current
        // grid object the search starts from.
        foreach (KeyValuePair<FindReplaceDataContainerDefault, IDomainGridObject> keyValuePair in findInfoDictionary)
        {
          findReplaceData = keyValuePair.Key;
          if (keyValuePair.Value != null)
          {
            gridObject = keyValuePair.Value;
            startIndex = this.FindDeep(gridObject);
          }
        }

        if (findReplaceData != null)
        {
          if (findReplaceData.SearchDirection == SearchDirection.Down)
          {
            for (int index = gridObject != null ? startIndex + 1 : startIndex; index < this.m_ObjectList.Count; index++)
            {
              IQMObject iqmObject = this.m_ObjectList[index] as IQMObject;
              {
                foreach (ICoreObject coreObject in iqmObject.IQMStructure.CoreObjectRef)
                {
                  if (this.IsAppropriateCoreObject(coreObject, findReplaceData))
                  {
                    return iqmObject;
                  }
                }
              }
            }
          }

          if (findReplaceData.SearchDirection == SearchDirection.Up)
          {
            for (int index = gridObject != null && startIndex >= 0 ? startIndex - 1 : this.m_ObjectList.Count - 1; index >= 0; index--)
            {
              IQMObject iqmObject = this.m_ObjectList[index] as IQMObject;
              for (int refIndex = iqmObject.IQMStructure.CoreObjectRef.Length - 1; refIndex >= 0; refIndex--)
              {
                if (this.IsAppropriateCoreObject(iqmObject.IQMStructure.CoreObjectRef[refIndex], findReplaceData))
                {
                  return iqmObject;
                }
              }
            }
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Gets the index of the given object in the object list.
    /// </summary>
    /// <param name="value">
    /// The object.
    /// </param>
    /// <returns>
    /// The index of the object.
    /// </returns>
    public override int FindDeep(object value)
    {
      IQMObject iqmObject = value as IQMObject;
      return this.m_ObjectList.IndexOf(iqmObject);
    }

    /// <summary>
    /// Checks whether the name of the core object matches the find text.
    /// </summary>
    /// <param name="ico">
    /// The core object.
    /// </param>
    /// <param name="findReplaceData">
    /// The find data.
    /// </param>
    /// <returns>
    /// True if the name matches.
    /// </returns>
    private bool IsAppropriateCoreObject(ICoreObject ico, FindReplaceDataContainerDefault findReplaceData)
    {
      ICoreAttributes coreAttributes = ico.GetAttributeSet<ICoreAttributes>();
      if (!findReplaceData.MatchCase && coreAttributes != null)
      {
        // Without match case, both names are lowered invariantly. Either way the whole name must
        // be equal, so a part of a name does not match.
        string name = coreAttributes.Name.ToLowerInvariant();
        if (name.Equals(findReplaceData.FindText.ToLowerInvariant()))
        {
          return true;
        }
      }
      else if (coreAttributes != null && coreAttributes.Name.Equals(findReplaceData.FindText))
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Returns a list structure with empty objects for all hw addresses.
    /// <para>That are in the given range and not already used in <paramref name="tags"/> </para>.
    /// </summary>
    /// <param name="tags">
    /// The tag structure.
    /// </param>
    /// <param name="addressRange">
    /// The address range.
    /// </param>
    /// <param name="errorIcon">
    /// Flag, if errorIcon is necessary.
    /// </param>
    /// <param name="targetByteNr">
    /// The target byte Nr.
    /// </param>
    /// <returns>
    /// A generic structure.
    /// </returns>
    private List<IQMStructure> GetListOfHwStructures(IList<IQMStructure> tags, SimaticAddressRange addressRange, out bool errorIcon, int targetByteNr)
    {
      errorIcon = false;
      List<IQMStructure> newHWAdressess = new List<IQMStructure>();

      this.FillGridObjects(tags, addressRange, out errorIcon);
      this.CreateTagStructureForLastAddress(tags, newHWAdressess, addressRange);
      this.CreateStructForPeripheral(tags, targetByteNr, newHWAdressess, SimaticAddressRange.PE);

      return newHWAdressess;
    }

    /// <summary>
    /// Fills the HW objects to the "domaingridobjects" collection
    /// based on the <see cref="SimaticAddressRange"/>.
    /// </summary>
    /// <param name="tags">
    /// The tags.
    /// </param>
    /// <param name="addressRange">
    /// The address range.
    /// </param>
    /// <param name="errorIcon">
    /// Flags the errorIcon.
    /// </param>
    private void FillGridObjects(
      IList<IQMStructure> tags,
      SimaticAddressRange addressRange,
      out bool errorIcon)
    {
      errorIcon = false;
      if (addressRange != SimaticAddressRange.PE && addressRange != SimaticAddressRange.PA)
      {
        return;
      }

      SortedList<int, IDictionary<IPropertyContainer, ObjectId>> hwCollection = this.GetHwCollection(addressRange);
      if (hwCollection == null)
      {
        return;
      }

      foreach (var iqmStructure in tags)
      {
        if (hwCollection.ContainsKey(iqmStructure.TargetByteNr))
        {
          // A tag byte with configured hardware is marked as HW. A structured tag counts only when
          // every byte it spans is configured.
          iqmStructure.IsAHwObject = true;
          iqmStructure.HWAddressObject = hwCollection[iqmStructure.TargetByteNr];
          if (iqmStructure.IsStructuredTag)
          {
            if (!StructuredTagHelper.IsStructuredTagCompletelyConfiguredInHardware(iqmStructure, hwCollection.Keys))
            {
              iqmStructure.IsHwPartlyConfiguredForStructuredTag = true;
              iqmStructure.IsAHwObject = false;
              errorIcon = true;
            }
          }
        }
        else
        {
          // Tag bytes without configured hardware raise the warning icon.
          iqmStructure.IsAHwObject = false;
          errorIcon = true;
        }
      }
    }

    /// <summary>
    /// Assigns values to the tag structure based on a flagged HWObject list.
    /// </summary>
    /// <param name="tags">
    /// The input/output object collection containing tags (IECplObjects) and their targetindex.
    /// </param>
    /// <param name="additionalHWAddressess">
    /// The additional hardware addresses.
    /// </param>
    /// <param name="addressRange">
    /// The address range.
    /// </param>
    private void CreateTagStructureForLastAddress(IList<IQMStructure> tags, List<IQMStructure> additionalHWAddressess, SimaticAddressRange addressRange)
    {
      if (addressRange != SimaticAddressRange.PE && addressRange != SimaticAddressRange.PA)
      {
        return;
      }

      int count = tags.Count - 1;
      if (count < 0)
      {
        return;
      }

      SortedList<int, IDictionary<IPropertyContainer, ObjectId>> hwCollection = this.GetHwCollection(addressRange);
      if (hwCollection == null)
      {
        return;
      }

      IQMStructure iqmStructure = tags[count];
      foreach (KeyValuePair<int, IDictionary<IPropertyContainer, ObjectId>> keyValuePair in hwCollection)
      {
        // Every HW byte beyond the last tag byte becomes an extra row, so free addresses above the
        // last used one still appear.
        if (keyValuePair.Key > iqmStructure.TargetByteNr)
        {
          IQMStructure iqmstructure = new IQMStructure
          {
            IsAHwObject = true,
            HWAddressObject = keyValuePair.Value,
            TargetByteNr = keyValuePair.Key,
            TargetRange = (int)addressRange
          };

          additionalHWAddressess.Add(iqmstructure);
        }
      }
    }

    /// <summary>
    /// Assigns peripheral hardware objects to the tag structure.
    /// </summary>
    /// <param name="tags">
    /// The tags.
    /// </param>
    /// <param name="targetByteNr">
    /// The target byte Nr.
    /// </param>
    /// <param name="additionalHWAddresses">
    /// The additional hardware addresses.
    /// </param>
    /// <param name="addressRange">
    /// The address range.
    /// </param>
    private void CreateStructForPeripheral(IList<IQMStructure> tags, int targetByteNr, List<IQMStructure> additionalHWAddresses, SimaticAddressRange addressRange)
    {
      if (addressRange != SimaticAddressRange.PPI && addressRange != SimaticAddressRange.PPO)
      {
        return;
      }

      int count = tags.Count - 1;
      if (count < 0)
      {
        return;
      }

      // The peripheral ranges map to the plain HW collections, which are keyed only by PE and PA.
      addressRange = addressRange == SimaticAddressRange.PPI ? SimaticAddressRange.PE : SimaticAddressRange.PA;
      var collection = this.GetHwCollection(addressRange);
      if (collection == null)
      {
        return;
      }

      IQMStructure iqmStructure = tags[count];
      foreach (KeyValuePair<int, IDictionary<IPropertyContainer, ObjectId>> keyValuePair in collection)
      {
        // Only HW bytes strictly between the last row and the given byte are added.
        if (keyValuePair.Key > iqmStructure.TargetByteNr && keyValuePair.Key < targetByteNr)
        {
          IQMStructure iqmstructure = new IQMStructure
          {
            IsAHwObject = true,
            HWAddressObject = keyValuePair.Value,
            TargetByteNr = keyValuePair.Key,
            TargetRange = (int)addressRange
          };
          iqmstructure.TargetWidthMask[0, 0] = keyValuePair.Key;
          iqmstructure.TargetWidthMask[0, 1] = 2;

          additionalHWAddresses.Add(iqmstructure);
        }
      }
    }

    /// <summary>
    /// Gets the input and output hardware addresses.
    /// </summary>
    /// <param name="addressRange">
    /// The address range.
    /// </param>
    /// <returns>
    /// A sorted list.
    /// </returns>
    private SortedList<int, IDictionary<IPropertyContainer, ObjectId>> GetHwCollection(SimaticAddressRange addressRange)
    {
      switch (addressRange)
      {
        case SimaticAddressRange.PA:
          return this.m_HWOutputColl;
        case SimaticAddressRange.PE:
          return this.m_HWInputColl;
        default:
          return null;
      }
    }

    /// <summary>
    /// Gets the IQM tags.
    /// </summary>
    private void GetIQMTags()
    {
      var referencedTags = this.GetAllReferencedTags();

      if (this.FilterLogic.AssignmentFilterObject.InputChecked || this.FilterLogic.AssignmentFilterObject.OutputChecked)
      {
        this.GetHwAddressObjects(Context as ICoreObject);
      }

      SortedList<int, IQMStructure> pointerInputColl, pointerOutputColl;
      this.GetPointerObjects(out pointerInputColl, out pointerOutputColl);

      this.FillIQStructure(referencedTags, pointerInputColl, pointerOutputColl);
    }

    private void GetPointerObjects(out SortedList<int, IQMStructure> pointerInputColl, out SortedList<int, IQMStructure> pointerOutputColl)
    {
      pointerInputColl = new SortedList<int, IQMStructure>();
      pointerOutputColl = new SortedList<int, IQMStructure>();

      if (this.Targets[0] == null)
      {
        return;
      }

      System.Collections.IEnumerable ieCodeBlocks;
      bool blnCBSucceeded = FrameInformation.IdentQueryService.TryGetAllCodeBlocks(out ieCodeBlocks);
      if (!blnCBSucceeded)
      {
        return;
      }

      foreach (ICoreObject codeBlock in ieCodeBlocks)
      {
        IIdentManagerExternal identManager = IdentHelpers.GetIdentManager(codeBlock);

        using (identManager.Register(IdentManagerRegisterMode.Incremental))
        {
          IEnumerable<IConstant> pointers;
          bool blnInstructionsSucceeded = this.FrameInformation.IdentQueryService.TryGetUsedPointers(identManager, out pointers);
          if (!blnInstructionsSucceeded)
          {
            continue;
          }

          foreach (IConstant pointer in pointers)
          {
            // A pointer value packs the memory area into bits 24 to 26, the byte number into bits
            // 3 to 18 and the bit number into bits 0 to 2. For example, area 1, byte 5, bit 3 is
            // (1 << 24) | (5 << 3) | 3 = 16777259.
            long word = (long)IdentHelpers.GetPointerValue(pointer);
            long area = word >> 24 & 7L;
            // Only area 1 (input) and area 2 (output) become rows. Pointers into any other area
            // are dropped.
            if (area == 1L || area == 2L)
            {
              long byteNr = word >> 3 & (long)ushort.MaxValue;
              // The value is non-negative here, so the remainder by 8 equals the low three bits:
              // 16777259 % 8 = 3.
              var bitNr = Convert.ToInt32(word % 8L);

              IQMStructure iqmStructure = new IQMStructure();
              iqmStructure.TargetBitMask[1, 0, bitNr] = bitNr;
              iqmStructure.TargetByteNr = Convert.ToInt32(byteNr);
              iqmStructure.TargetWidthMask[0, 1] = 1;
              iqmStructure.CoreObjectRef[bitNr] = null;

              int bitToCheck = -1;
              if (bitNr >= 0)
              {
                // The key is the absolute bit address, byte * 8 + bit. For example, byte 5 bit 3
                // gives 43. The sorted list therefore keeps pointers in address order, and keys
                // within one byte run from byte * 8 to byte * 8 + 7.
                long bitForCheck = byteNr << 3 | (uint)bitNr;
                bitToCheck = Convert.ToInt32(bitForCheck);
              }

              // The range is stamped only when its assignment filter is checked. A pointer into an
              // unchecked area is built but never stored.
              if (this.FilterLogic.AssignmentFilterObject.InputChecked && area == 1L)
              {
                iqmStructure.TargetRange = s_RangeInput;
                // Several code blocks can point to the same bit. Only the first structure for that
                // bit address is kept.
                if (!pointerInputColl.ContainsKey(bitToCheck))
                {
                  pointerInputColl.Add(bitToCheck, iqmStructure);
                }
              }

              if (this.FilterLogic.AssignmentFilterObject.OutputChecked && area == 2L)
              {
                iqmStructure.TargetRange = s_RangeOutput;
                if (!pointerOutputColl.ContainsKey(bitToCheck))
                {
                  pointerOutputColl.Add(bitToCheck, iqmStructure);
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Fills the structure with cache information.
    /// </summary>
    /// <param name="referencedTags">
    /// The referenced tags.
    /// </param>
    /// <param name="pointerInput">
    /// The pointer input.
    /// </param>
    /// <param name="pointerOutput">
    /// The pointer output.
    /// </param>
    private void FillIQStructure(System.Collections.IEnumerable referencedTags, SortedList<int, IQMStructure> pointerInput, SortedList<int, IQMStructure> pointerOutput)
    {
      var hasHwObject = false;
      // The HW collections must be built before any tag is placed, because placing a tag fills the
      // gaps from them.
      this.CreateHWCollections();

      /*
       * at this point we have all Tia programming language objects and the Hardware information
       * next we filter the programming language and assign it to an array containing its structure
       */
      if (referencedTags != null && referencedTags.GetEnumerator().MoveNext())
      {
        foreach (ITag tag in referencedTags)
        {
          ICoreObject coreObject = CoreObjectResolver.ToCoreObject(tag);

          // TRef objects are skipped, so only the referenced tags themselves create rows.
          if (coreObject.IsTRef)
          {
            continue;
          }

          var tagAddressAttributes = coreObject.GetAttributeSet<Siemens.Automation.DomainModel.ITagAddress>(true);

          if (tagAddressAttributes == null)
          {
            continue;
          }

          var byteOffset = tagAddressAttributes.Part7;
          var bitOffset = tagAddressAttributes.Part8;
          var range = tagAddressAttributes.Part4;
          if (range == s_RangePInput)
          {
            range = s_RangeInput;
          }

          if (range == s_RangePOutput)
          {
            range = s_RangeOutput;
          }

          var width = (OperandWidth)tagAddressAttributes.Part6;

          var isLwordType = XRefUtilities.IsLWordType(coreObject);
          // A bit width on a long word type is treated as an 8-byte access, so it fills the long
          // word columns.
          if (width == OperandWidth.Bit && isLwordType)
          {
            width = OperandWidth.L8;
          }

          // Tags outside input and output are dropped here, after the range folding above.
          if (range != s_RangeInput && range != s_RangeOutput)
          {
            continue;
          }

          IQMStructure resultStructure = new IQMStructure();
          resultStructure.TargetWidthMask.SetValue(byteOffset, 0, 0);
          resultStructure.TargetWidthMask.SetValue(width, 0, 1);
          resultStructure.TargetByteNr = byteOffset;
          resultStructure.TargetRange = range;
          resultStructure.IsAIecplObject = true;

          bool isStructuredTag = HardwareInfoService.IsStructuredTag(coreObject);
          if (isStructuredTag)
          {
            resultStructure.IsStructuredTag = true;
            IStructureRoot tagStructure = coreObject.GetService<IStructureRoot>();
            if (tagStructure != null)
            {
              resultStructure.StructuredTagLength = tagStructure.DataType.BitLength;
            }
          }

          // Each tag consumes pointers only from the collection of its own range.
          SortedList<int, IQMStructure> pointerColl = range == s_RangeInput ? pointerInput : pointerOutput;

          // Update the useage of the byte on the structure.
          this.UpdateTagStructureArray(resultStructure, coreObject, pointerColl, width, byteOffset, bitOffset);
          // HW gaps below the tag byte are filled first, and then the tag and any pending pointers
          // are appended. This keeps m_Tags ascending.
          this.FillWithHWObjects(byteOffset, range, resultStructure, pointerColl);
          this.FillWithPointerObjects(byteOffset, range, resultStructure, pointerColl, false);
        }

        // Check if there are pointer objects that have not yet been added to the collection.
        if (pointerInput != null && pointerInput.Count > 0)
        {
          // Pointers still pending after all tags are appended at the end, each as a pointer row.
          foreach (var value in pointerInput)
          {
            var allHwAddressesForTag = this.GetListOfHwStructures(this.m_Tags[s_RangeInput], SimaticAddressRange.PPI, out hasHwObject, value.Value.TargetByteNr);
            foreach (var hwAddress in allHwAddressesForTag)
            {
              this.m_Tags[s_RangeInput].Add(hwAddress);
            }

            value.Value.IsAPointer = true;
            this.m_Tags[s_RangeInput].Add(value.Value);
          }
        }

        // Check if there are pointer objects that have not yet been added to the collection.
        if (pointerOutput != null && pointerOutput.Count > 0)
        {
          foreach (var pointerOutputValue in pointerOutput)
          {
            var allHwAddressesForTag = this.GetListOfHwStructures(this.m_Tags[s_RangeOutput], SimaticAddressRange.PPO, out hasHwObject, pointerOutputValue.Value.TargetByteNr);
            foreach (var hwAddress in allHwAddressesForTag)
            {
              this.m_Tags[s_RangeOutput].Add(hwAddress);
            }

            pointerOutputValue.Value.IsAPointer = true;
            this.m_Tags[s_RangeOutput].Add(pointerOutputValue.Value);
          }
        }

        // Hardware bytes that no tag or pointer used are added last as free HW rows, and used
        // bytes receive their HW bit masks.
        this.CreateHWAddresses();
      }
      else
      {
        // Without any used tags, rows are produced only when free hardware addresses are
        // requested.
        if (this.FilterLogic.ViewFilterOptions.FreeHardwareAddresses)
        {
          if (pointerInput != null && pointerInput.Count > 0)
          {
            foreach (var value in pointerInput)
            {
              this.FillWithHWObjects(value.Value.TargetByteNr, s_RangeInput, null, null);
              value.Value.IsAPointer = true;
              this.m_Tags[s_RangeInput].Add(value.Value);
            }
          }
          else
          {
            this.CreateHWAddresses(IoType.Input);
          }

          if (pointerOutput != null && pointerOutput.Count > 0)
          {
            foreach (var value in pointerOutput)
            {
              this.FillWithHWObjects(value.Value.TargetByteNr, s_RangeOutput, null, null);
              value.Value.IsAPointer = true;
              this.m_Tags[s_RangeOutput].Add(value.Value);
            }
          }
          else
          {
            this.CreateHWAddresses(IoType.Output);
          }
        }
      }
    }

    /// <summary>
    /// Overwrite the tag structure with detailed information about the address range.
    /// Note the TIA parameter width will rarely match the actual data width in memory due to alignment.
    /// We use the targetbitmask to define what bits are actually in use by that parameter.
    /// </summary>
    /// <param name="tagStructureArray">
    /// A int array representing a generalized structure of a target operand.
    /// </param>
    /// <param name="tag">
    /// A cache object storing information about a DOL tag.
    /// </param>
    /// <param name="pointer">
    /// A collection of pointer objects containing additional address range information.
    /// </param>
    /// <param name="targetWidth">
    /// Width of the target operand.
    /// </param>
    /// <param name="targetByteNr">
    /// The target byte nr.
    /// </param>
    /// <param name="targetBitNr">
    /// The target bit nr.
    /// </param>
    private void UpdateTagStructureArray(IQMStructure tagStructureArray, ICoreObject tag, SortedList<int, IQMStructure> pointer, OperandWidth targetWidth, int targetByteNr, int targetBitNr)
    {
      var bit = -1;
      if (targetBitNr >= 0)
      {
        // This uses the same byte * 8 + bit key as the pointer collections, so ContainsKey below
        // matches a tag bit to a pointer on that exact bit. For example, I 5.3 looks up 43.
        long bitKey = (long)targetByteNr << 3 | (uint)targetBitNr;
        bit = Convert.ToInt32(bitKey);
      }

      // The CoreObjectRef slots are laid out like this: 0 to 7 hold the bits, 8 the byte, 9 and 10
      // the word (byte % 2), 11 to 14 the double word (byte % 4) and 15 to 22 the long word (byte
      // % 8). For example, a word at byte 7 lands in slot 9 + 1 = 10, and an L8 at byte 13 lands
      // in slot 15 + 5 = 20.
      switch (targetWidth)
      {
        case OperandWidth.Bit:
          // For bit accesses the bit number is used directly as an index, so Part8 must lie in 0
          // to 7 when the width is Bit.
          tagStructureArray.TargetBitMask[0, 0, targetBitNr] = targetBitNr;
          tagStructureArray.CoreObjectRef[targetBitNr] = tag;
          if (!pointer.ContainsKey(bit))
          {
            break;
          }

          tagStructureArray.IsAPointer = true;
          tagStructureArray.TargetBitMask[1, 0, targetBitNr] = targetBitNr;
          break;

        case OperandWidth.ByteChar:
          tagStructureArray.CoreObjectRef[8] = tag;
          tagStructureArray.IsOverLapping = true;
          break;

        case OperandWidth.WordIntHex:
          tagStructureArray.IsOverLapping = true;
          tagStructureArray.CoreObjectRef[9 + targetByteNr % 2] = tag;
          break;

        case OperandWidth.DoubleWordsIntTimeHexRealSPFP:
          tagStructureArray.IsOverLapping = true;
          tagStructureArray.CoreObjectRef[11 + targetByteNr % 4] = tag;
          break;

        case OperandWidth.L8:
          tagStructureArray.IsOverLapping = true;
          int index = 15 + targetByteNr % 8;
          tagStructureArray.CoreObjectRef[index] = tag;
          break;
      }
    }

    /// <summary>
    /// Fills the structure with information about empty HW addresses.
    /// </summary>
    /// <param name="targetByteNr">
    /// The target byte Nr.
    /// </param>
    /// <param name="targetRange">
    /// The target range.
    /// </param>
    /// <param name="structure">
    /// The structure.
    /// </param>
    /// <param name="pointerColl">
    /// The pointer collection.
    /// </param>
    /// <returns>
    /// A value representing if the tag has an address.
    /// </returns>
    private bool FillWithHWObjects(int targetByteNr, int targetRange, IQMStructure structure, SortedList<int, IQMStructure> pointerColl)
    {
      if (targetRange != s_RangeInput && targetRange != s_RangeOutput)
      {
        return false;
      }

      // Get currentCount.
      int currentCount = this.m_Tags[targetRange].Count;
      // Hardware rows are added only between the last byte already in the list and the target
      // byte. This keeps m_Tags in ascending byte order without repeating a byte. For example,
      // with last byte 3, target 8 and HW at 2, 4, 6 and 9, rows are added for 4 and 6.
      int lastTargetByteNrCount = currentCount > 0 ? this.m_Tags[targetRange].Last().TargetByteNr : -1;
      var hwData = targetRange == s_RangeInput ? this.m_HWInputColl : this.m_HWOutputColl;

      foreach (KeyValuePair<int, IDictionary<IPropertyContainer, ObjectId>> hardwareCollection in hwData)
      {
        // The HW collection is sorted, so the loop can stop at the first key at or beyond the
        // target.
        if (hardwareCollection.Key >= targetByteNr)
        {
          break;
        }

        if (hardwareCollection.Key > lastTargetByteNrCount)
        {
          IQMStructure iqmStructure = new IQMStructure()
                                        {
                                          IsAHwObject = true,
                                          HWAddressObject = hardwareCollection.Value,
                                          TargetByteNr = hardwareCollection.Key,
                                          TargetRange = targetRange
                                        };
          iqmStructure.TargetWidthMask[0, 0] = hardwareCollection.Key;
          iqmStructure.TargetWidthMask[0, 1] = 1;

          // A pointer on this byte gets its bit mask cloned. The row then does not
          // share the mask array with the pointer structure.
          if (pointerColl != null && pointerColl.Values.Any(p => p.TargetByteNr == hardwareCollection.Key))
          {
            iqmStructure.IsAPointer = true;
            iqmStructure.TargetBitMask = (int[,,])pointerColl.Values.First(p => p.TargetByteNr == hardwareCollection.Key).TargetBitMask.Clone();
          }

          this.m_Tags[targetRange].Add(iqmStructure);
        }

        // Pointers lying before each HW byte are flushed in address order as the loop walks the HW
        // bytes, so they interleave correctly with the hardware rows.
        this.FillWithPointerObjects(hardwareCollection.Key, targetRange, structure, pointerColl, true);
      }

      // True only when this call added at least one hardware row.
      return this.m_Tags[targetRange].Count > currentCount;
    }

    /// <summary>
    /// Fills the structure with information about the existing pointer cache elements.
    /// </summary>
    /// <param name="targetByteNr">
    /// The target byte Nr.
    /// </param>
    /// <param name="targetRange">
    /// The target range.
    /// </param>
    /// <param name="structure">
    /// The tag structure.
    /// </param>
    /// <param name="pointerColl">
    /// The pointer collection.
    /// </param>
    /// <param name="callFromHw">
    /// Flags the call from the hw.
    /// </param>
    private void FillWithPointerObjects(int targetByteNr, int targetRange, IQMStructure structure, SortedList<int, IQMStructure> pointerColl, bool callFromHw)
    {
      if (targetRange != s_RangeInput && targetRange != s_RangeOutput)
      {
        return;
      }

      // Without pending pointers, the tag structure goes straight into the list. HW-driven calls
      // add nothing, because the caller owns the structure.
      if (pointerColl == null || pointerColl.Count <= 0)
      {
        if (!callFromHw)
        {
          this.m_Tags[targetRange].Add(structure);
        }

        return;
      }

      var removeIndexList = new List<int>();
      for (int j = 0; j < pointerColl.Count; j++)
      {
        IQMStructure pointerObject = pointerColl.Values[j];
        // Pointers below the current byte are emitted now, so the list stays in ascending byte
        // order.
        if (pointerObject.TargetByteNr < targetByteNr)
        {
          pointerObject.IsAPointer = true;
          pointerObject.IsAIecplObject = false;
          this.m_Tags[targetRange].Add(pointerObject);
          removeIndexList.Add(j);
          continue;
        }

        // On the same byte, a tag claims a pointer only when it is a plain bit access that is not
        // yet a pointer, and only when both masks mark the same bit. 255 marks an unused bit.
        if (pointerObject.TargetByteNr == targetByteNr)
        {
          if (callFromHw)
          {
            pointerObject.IsAPointer = true;
            this.m_Tags[targetRange].Add(pointerObject);
            removeIndexList.Add(j);
            break;
          }

          if (!structure.IsOverLapping && !structure.IsAPointer)
          {
            for (int k = 0; k < 8; k++)
            {
              if (pointerObject.TargetBitMask[1, 0, k] != 255 && pointerObject.TargetBitMask[1, 0, k] == structure.TargetBitMask[0, 0, k])
              {
                structure.IsAPointer = true;

                structure.TargetBitMask[1, 0, pointerObject.TargetBitMask[1, 0, k]] = pointerObject.TargetBitMask[1, 0, k];
                if (structure.CoreObjectRef[k] == null)
                {
                  structure.CoreObjectRef[k] = pointerObject.CoreObjectRef[k];
                }

                removeIndexList.Add(j);
                break;
              }
            }
          }

          this.m_Tags[targetRange].Add(structure);
          break;
        }

        // The first pointer beyond the byte ends the scan. Everything after it stays pending for
        // later tags.
        if (!callFromHw && pointerObject.TargetByteNr > targetByteNr)
        {
          structure.IsAPointer = false;
          this.m_Tags[targetRange].Add(structure);
          break;
        }
      }

      if (pointerColl.Count > 0)
      {
        foreach (int index in removeIndexList)
        {
          pointerColl.RemoveAt(0);
        }

        if (!callFromHw && !ReferenceEquals(this.m_Tags[targetRange].LastOrDefault(), structure))
        {
          this.m_Tags[targetRange].Add(structure);
        }
      }
      else if (!callFromHw && !ReferenceEquals(this.m_Tags[targetRange].LastOrDefault(), structure))
      {
        this.m_Tags[targetRange].Add(structure);
      }
    }

    /// <summary>
    /// Creates hardware address domaingridobjects for the global collection "m_Tags".
    /// </summary>
    private void CreateHWAddresses()
    {
      this.CreateHWAddresses(IoType.Input);
      this.CreateHWAddresses(IoType.Output);
    }

    /// <summary>
    /// Creates IEC hardware address domaingridobjects for the global collection "m_Tags".
    /// </summary>
    /// <param name="ioType"> The Type is either Input or Output. </param>
    private void CreateHWAddresses(IoType ioType)
    {
      if (ioType != IoType.Input && ioType != IoType.Output)
      {
        return;
      }

      var hwCollection = ioType == IoType.Input ? this.m_HWInputColl : this.m_HWOutputColl;
      // The used bytes are captured once before the loop. Rows added inside the loop are therefore
      // not in this list, and a second module on the same byte adds a further row.
      var usedByteAddressesList = this.m_Tags[(int)ioType].Select(x => x.TargetByteNr).ToList();

      foreach (var value in hwCollection)
      {
        foreach (var hwAdresses in value.Value)
        {
          if (IsValid(hwAdresses) == false)
          {
            continue;
          }

          var hwAddress = value.Key;
          var hwProperties = hwAdresses.Key;
          // If a row already exists for the HW byte, only its HW bit mask is merged in, so no
          // duplicate row is created for that byte.
          if (usedByteAddressesList.Contains(hwAddress))
          {
            // Update the HW-Start address with the bitmask of the current hw-element.
            var hwAddressIqStructure = this.m_Tags[(int)ioType].FirstOrDefault(x => x.TargetByteNr == hwAddress);
            SetTargetBitmask(hwProperties, hwAddressIqStructure);
          }
          else
          {
            // The new row is a free hardware byte. Its width is set to 1 so that the comparer
            // places it after wider accesses on the same byte.
            IQMStructure value2 = new IQMStructure
                                    {
                                      IsAHwObject = true,
                                      HWAddressObject = value.Value,
                                      TargetRange = (int)ioType,
                                      TargetByteNr = hwAddress
                                    };
            value2.TargetWidthMask[0, 0] = hwAddress;
            value2.TargetWidthMask[0, 1] = 1;

            SetTargetBitmask(hwProperties, value2);
            this.m_Tags[(int)ioType].Add(value2);
          }
        }
      }
    }

    /// <summary>
    /// Get the <see cref="IAddressNavigationService"/>.
    /// </summary>
    /// <returns>
    /// The IAddressNavigationService.
    /// </returns>
    private IAddressNavigationService GetAddressNavigationService()
    {
      // The service is loaded by its type name at run time. Without it, the result is null.
      var addressServiceProvider = this.WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.BusinessLogic.Addresses.AddressServiceProvider") as IAddressServiceProvider;
      if (addressServiceProvider == null)
      {
        return null;
      }

      return addressServiceProvider.GetNavigationService();
    }

    /// <summary>
    /// Sets the bit-mask for the structure assigned to the HwObject.
    /// </summary>
    /// <param name="propertyContainer">
    /// The property container.
    /// </param>
    /// <param name="cachedStructure">
    /// The cached Structure.
    /// </param>
    private static void SetTargetBitmask(IPropertyContainer propertyContainer, IQMStructure cachedStructure)
    {
      // Both properties are cast directly to int. The containers must carry BitOffset and Length
      // as integers.
      var bitOffset = (int)propertyContainer["BitOffset"].PropertyValue;
      var bitLength = (int)propertyContainer["Length"].PropertyValue;

      for (var addedBitoffset = 0; addedBitoffset < bitLength; addedBitoffset++)
      {
        if (bitOffset + addedBitoffset < 8)
        {
          // Bits beyond 7 are dropped because one row covers a single byte. For example, offset 6
          // with length 4 marks only bits 6 and 7.
          cachedStructure.TargetBitMask[0, 1, bitOffset + addedBitoffset] = bitOffset + addedBitoffset;
        }
      }
    }

    /// <summary>
    /// Creates the hardware collections from IO, IEC, and hardware addresses.
    /// </summary>
    private void CreateHWCollections()
    {
      this.CreateHWCollections(IoType.Input);
      this.CreateHWCollections(IoType.Output);
    }

    /// <summary>
    /// Creates the hardware collections from IO, IEC, and hardware addresses.
    /// </summary>
    /// <param name="ioType"> The Type is either Input or Output. </param>
    private void CreateHWCollections(IoType ioType)
    {
      if (ioType == IoType.Input || ioType == IoType.Output)
      {
        IDictionary<ObjectId, IEnumerable<IPropertyContainer>> hwAddress =
          ioType == IoType.Input ? this.m_HWInputAddresses : this.m_HWOutputAddresses;

        SortedList<int, IDictionary<IPropertyContainer, ObjectId>> ioTag =
          ioType == IoType.Input ? this.m_HWInputColl : this.m_HWOutputColl;
        ioTag.Clear();

        var filterStringDictionary =
          ioType == IoType.Input ? this.FilterLogic.AssignmentFilterObject.Input : this.FilterLogic.AssignmentFilterObject.Output;

        if (hwAddress != null)
        {
          foreach (var keyValuePair in hwAddress)
          {
            foreach (var iPropertyContainer in keyValuePair.Value)
            {
              if (iPropertyContainer == null)
              {
                continue;
              }

              var ioArea = (int)iPropertyContainer["StartAddress"].PropertyValue;
              var length = (int)iPropertyContainer["Length"].PropertyValue;
              // Lengths are in bits, and integer division drops the remainder. For example, 16
              // bits at start 10 cover bytes 10 and 11, and 12 bits cover only byte 10.
              var byteLength = length / 8; // Bit length to bytes
              // Modules shorter than one byte are all collected under their start byte. Several
              // containers can therefore share one key here, while the multi-byte branches keep
              // only the first container per byte.
              if (byteLength == 0)
              {
                if (ioTag.ContainsKey(ioArea) == false)
                {
                  ioTag.Add(ioArea, new Dictionary<IPropertyContainer, ObjectId>());
                }

                ioTag[ioArea].Add(iPropertyContainer, keyValuePair.Key);
              }
              else
              {
                // Consider multiple I/O areas for the connected hardware.
                if (filterStringDictionary.Count > 0)
                {
                  for (var addressCounter = 0; addressCounter < byteLength; addressCounter++)
                  {
                    foreach (var kvPair in filterStringDictionary)
                    {
                      var filterValue = kvPair.Value;

                      // Splits all given ranges, e.g. 0-5;10-15, into their parts.
                      var splitedFilterValues = filterValue.Split(this.m_DelimiterArray);
                      foreach (var splitedFilterValue in splitedFilterValues)
                      {
                        int areaBegin, areaEnd;
                        ParseArrayBoundaries(splitedFilterValue, out areaBegin, out areaEnd);
                        // Only a byte that is not yet collected is added, so the first module or
                        // filter range to claim a byte wins.
                        if (ioTag.ContainsKey(ioArea + addressCounter) == false)
                        {
                          // A byte is kept when it equals the begin of a filter range, or when it
                          // falls within begin to end of that range. A single value without an end
                          // therefore admits only that exact byte.
                          if (ioArea + addressCounter == areaBegin)
                          {
                            ioTag.Add(ioArea + addressCounter, new Dictionary<IPropertyContainer, ObjectId> { { iPropertyContainer, keyValuePair.Key } });
                          }
                          else if (areaEnd != -1 && (ioArea + addressCounter) >= areaBegin && (ioArea + addressCounter) <= areaEnd)
                          {
                            ioTag.Add(ioArea + addressCounter, new Dictionary<IPropertyContainer, ObjectId> { { iPropertyContainer, keyValuePair.Key } });
                          }
                        }
                      }
                    }
                  }
                }
                else
                {
                  for (var addressCounter = 0; addressCounter < byteLength; addressCounter++)
                  {
                    if (ioTag.ContainsKey(ioArea + addressCounter) == false)
                    {
                      ioTag.Add(ioArea + addressCounter, new Dictionary<IPropertyContainer, ObjectId>() { { iPropertyContainer, keyValuePair.Key } });
                    }
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Splits the string like 2-3 into two numbers.
    /// (areaBegin) 2
    /// (areaEnd) 3
    /// </summary>
    /// <param name="filterValue">
    /// address string.
    /// </param>
    /// <param name="areaBegin">
    /// The begin of the array range.
    /// </param>
    /// <param name="areaEnd">
    /// The end of the array range.
    /// </param>
    private static void ParseArrayBoundaries(string filterValue, out int areaBegin, out int areaEnd)
    {
      // "10-15" yields begin 10 and end 15. "10" yields begin 10 and end -1. "*" leaves both at
      // -1. Convert.ToInt32 throws on text that is not a number.
      var splitString = filterValue.Split(new char[] { '-' });
      areaBegin = -1;
      areaEnd = -1;

      if (splitString[0] != "*")
      {
        areaBegin = Convert.ToInt32(splitString[0]);

        if (splitString.Length == 2)
        {
          areaEnd = Convert.ToInt32(splitString[1]);
        }
      }
    }

    /// <summary>
    /// Makes the domain grid objects.
    /// </summary>
    /// <param name="rawDataList">
    /// The raw data list.
    /// </param>
    /// <returns>
    /// A generic list based on the cache model.
    /// </returns>
    private List<IQMStructure> MakeDomainGridObjects(List<IQMStructure> rawDataList)
    {
      if (rawDataList == null)
      {
        return null;
      }

      var rawDataListIdx = 0;
      // This index points at the display row of the byte currently being merged. It only moves
      // forward when a raw item reaches a higher byte.
      this.m_ConditionedListIdx = 0;
      List<IQMStructure> returnList = new List<IQMStructure>();
      // The sort is done in place on the caller's list. The grouping below relies on ascending
      // byte order, with the widest access first within each byte.
      rawDataList.Sort(new IQMStructureComparer());

      foreach (IQMStructure rawDataListInstance in rawDataList)
      {
        if (rawDataListInstance != null)
        {
          OperandWidth width = (OperandWidth)rawDataListInstance.TargetWidthMask[0, 1];

          // Check if the fill-area of the list is filled with data or not.
          if (returnList.Count != 0)
          {
            // Get and check the last instance of the fill-area.
            // Note: the last complex object of the same byte is fetched and not next byte. This is necessary for the bit break down to have all the data supplied.
            var currentFinishedListInstance = returnList.Where(x => x.TargetByteNr == rawDataListInstance.TargetByteNr).ToList();
            IQMStructure structInstance;

            // If structure is struct, add structure to consolidated list even full structure was not populated from list.
            if (rawDataListInstance.IsStructuredTag == true && currentFinishedListInstance.Count != 0)
            {
              structInstance = currentFinishedListInstance.First();
            }
            else
            {
              // The index is clamped because multi-byte accesses can add rows beyond it. It never
              // goes past the last row.
              structInstance = returnList[Math.Min(this.m_ConditionedListIdx, returnList.Count - 1)];
            }

            // Same Byte: update values.
            if (structInstance.TargetByteNr == rawDataListInstance.TargetByteNr)
            {
              switch (width)
              {
                case OperandWidth.Bit:
                  {
                    this.UpdateBitAccess(rawDataListInstance, structInstance, rawDataListIdx, rawDataList);
                    break;
                  }

                case OperandWidth.ByteChar:
                  {
                    this.UpdateByteAccess(rawDataListInstance, structInstance, rawDataListIdx, rawDataList);
                    break;
                  }

                case OperandWidth.WordIntHex:
                  {
                    this.UpdateWordAccess(rawDataListInstance, structInstance, returnList, this.m_ConditionedListIdx, rawDataList, rawDataListIdx);
                    break;
                  }

                case OperandWidth.DoubleWordsIntTimeHexRealSPFP:
                  {
                    this.UpdateDoubleAccess(rawDataListInstance, structInstance, returnList, this.m_ConditionedListIdx, rawDataList, rawDataListIdx);
                    break;
                  }

                case OperandWidth.L8: // l is 8-byte long.
                  {
                    this.UpdateLWordAccess(rawDataListInstance, structInstance, returnList, this.m_ConditionedListIdx);
                    break;
                  }

                default:
                  {
                    break;
                  }
              }
            }
            else if (structInstance.TargetByteNr < rawDataListInstance.TargetByteNr)
            {
              // Conditioned List has less representations than the rawdatalist - thus new structures need to be added to meet the condition.
              this.m_ConditionedListIdx++;
              switch (width)
              {
                case OperandWidth.Bit: // V20.0 is 1-byte long.
                  {
                    this.AddBitAccess(rawDataListInstance, structInstance, returnList, rawDataList, rawDataListIdx);
                    break;
                  }

                case OperandWidth.ByteChar: // VB20 is 1-byte long.
                  {
                    this.AddByteAccess(rawDataListInstance, structInstance, returnList, rawDataList, rawDataListIdx);
                    break;
                  }

                case OperandWidth.WordIntHex: // VW20 is 2-byte long.
                  {
                    this.AddWordAccess(rawDataListInstance, structInstance, returnList, rawDataList, rawDataListIdx);
                    break;
                  }

                case OperandWidth.DoubleWordsIntTimeHexRealSPFP: // VD20 is 4-byte long.
                  {
                    this.AddDoubleAccess(rawDataListInstance, structInstance, returnList, rawDataList, rawDataListIdx);
                    break;
                  }

                // A width of L counts only for hardware items. Tag widths of L are ignored here,
                // and L8 is used for long words from tags.
                case OperandWidth.L: // l is 8-byte long.
                  {
                    if (rawDataListInstance.IsAHwObject)
                    {
                      this.AddLongAccess(rawDataListInstance, structInstance, returnList, rawDataList, rawDataListIdx);
                    }

                    break;
                  }

                case OperandWidth.L8:
                  {
                    this.AddLWordAccess(rawDataListInstance, structInstance, returnList, rawDataList, rawDataListIdx);
                    break;
                  }

                default:
                  {
                    break;
                  }
              }
            }
          }
          else
          {
            // Collection is empty - distribute the currentListObject to the width mask values.
            switch (width)
            {
              // The number passed in is the byte count of the access. For example, a double word
              // at byte 20 creates rows 20, 21, 22 and 23.
              case OperandWidth.Bit: // V20.0 is 1-byte long.
                {
                  this.CreateNewEAMStructures(1, rawDataListInstance, returnList, 0, rawDataList, rawDataListIdx);
                  break;
                }

              case OperandWidth.ByteChar: // VB20 is 1-byte long.
                {
                  this.CreateNewEAMStructures(1, rawDataListInstance, returnList, 0, rawDataList, rawDataListIdx);
                  break;
                }

              case OperandWidth.WordIntHex: // VW20 is 2-byte long.
                {
                  this.CreateNewEAMStructures(2, rawDataListInstance, returnList, 0, rawDataList, rawDataListIdx);
                  break;
                }

              case OperandWidth.DoubleWordsIntTimeHexRealSPFP: // VD20 is 4-byte long.
                {
                  this.CreateNewEAMStructures(4, rawDataListInstance, returnList, 0, rawDataList, rawDataListIdx);
                  break;
                }

              case OperandWidth.L: // l is 8-byte long.
                {
                  if (rawDataListInstance.IsAHwObject)
                  {
                    this.CreateNewEAMStructures(8, rawDataListInstance, returnList, 0, rawDataList, rawDataListIdx);
                  }

                  break;
                }

              case OperandWidth.L8:
                {
                  this.CreateNewEAMStructures(8, rawDataListInstance, returnList, 0, rawDataList, rawDataListIdx);
                  break;
                }

              default:
                {
                  break;
                }
            }
          }
        }

        rawDataListIdx++;
      }

      return returnList;
    }

    /// <summary>
    /// Sets the grid attributes.
    /// </summary>
    /// <param name="tagCollection">
    /// The tag collection.
    /// </param>
    private void SetGridAttributes(ICollection<IQMStructure> tagCollection)
    {
      if (tagCollection == null || tagCollection.Count <= 0)
      {
        return;
      }

      foreach (IQMStructure t in tagCollection)
      {
        if (this.ShouldAddressBeDisplayed(t))
        {
          this.AddToRowObjectList(t);
        }
      }
    }

    /// <summary>
    /// Checks whether the address is displayed according to the view filter options.
    /// </summary>
    /// <param name="iqTag">The IQM structure object.</param>
    /// <returns>A value based in the filter results.</returns>
    private bool ShouldAddressBeDisplayed(IQMStructure iqTag)
    {
      // With both view options set, every row is shown.
      if (this.FilterLogic.ViewFilterOptions.FreeHardwareAddresses && this.FilterLogic.ViewFilterOptions.UsedAddresses)
      {
        return true;
      }

      if (this.FilterLogic.ViewFilterOptions.FreeHardwareAddresses)
      {
        // Free means a HW byte that has no overlapping access and no bit used by a tag or pointer.
        if (iqTag.IsAHwObject && !iqTag.IsOverLapping && !IsAddressInUse(iqTag))
        {
          return true;
        }
      }
      else
      {
        if (this.FilterLogic.ViewFilterOptions.UsedAddresses)
        {
          if (iqTag.IsAIecplObject || iqTag.IsAPointer || iqTag.IsOverLapping || IsAddressInUse(iqTag))
          {
            return true;
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Checks if a bit of the address is used by a tag or a pointer.
    /// </summary>
    /// <param name="iqmStruct">The IQM structure object.</param>
    /// <returns>True if address is in use.</returns>
    private static bool IsAddressInUse(IQMStructure iqmStruct)
    {
      for (int i = 0; i < 8; ++i)
      {
        // 255 marks an unused bit in both the tag plane and the pointer plane.
        if (iqmStruct.TargetBitMask[0, 0, i] != 255 || iqmStruct.TargetBitMask[1, 0, i] != 255)
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Catalogs the IQMStructure data in a ordered list for eventual display.
    /// </summary>
    /// <param name="iqmStruct">
    /// A known object in memory containing CPU address information.
    /// </param>
    private void AddToRowObjectList(IQMStructure iqmStruct)
    {
      // Each row is wrapped for the grid and uses this collection's view policy.
      IQMObject iqObject = new IQMObject(iqmStruct, this.m_Mnemonic, this.IQFactory);
      iqObject.ViewPolicy = this.Policy;
      this.m_ObjectList.Add(iqObject);
    }

    /// <summary>
    /// Adds the data from a bit access into the list of data to be displayed.
    /// </summary>
    /// <param name="rawDataListInstance"> A known object in memory containing CPU address information. </param>
    /// <param name="currentFinishedListInstance"> The last or current instance of the display list. </param>
    /// <param name="finishedList"> The list of data to be displayed. </param>
    /// <param name="rawDataList"> The cache of data known in memory. </param>
    /// <param name="rawIdx"> The index of the known in memory cache. </param>
    private void AddBitAccess(IQMStructure rawDataListInstance, IQMStructure currentFinishedListInstance, List<IQMStructure> finishedList, List<IQMStructure> rawDataList, int rawIdx)
    {
      if (currentFinishedListInstance == null)
      {
        return;
      }

      var currentFinishedListItem = finishedList?.Last();
      if (currentFinishedListItem != null)
      {
        var currentFinishedListIndex = finishedList.Count - 1;
        // A bit on a byte above the last row starts a new single-byte row.
        if (currentFinishedListItem.TargetByteNr < rawDataListInstance.TargetByteNr)
        {
          this.CreateNewEAMStructures(1, rawDataListInstance, finishedList, 0, rawDataList, rawIdx);
          return;
        }

        // Update the existing instances of the same byte.
        var addList = currentFinishedListItem.TargetByteNr - rawDataListInstance.TargetByteNr;
        if (currentFinishedListIndex > 0)
        {
          for (int i = 0; i <= addList; i++)
          {
            if (currentFinishedListIndex - i > -1)
            {
              currentFinishedListInstance = finishedList[currentFinishedListIndex - i];
              // Only rows on the access's own byte or one byte after it are touched.
              if (currentFinishedListInstance.TargetByteNr - rawDataListInstance.TargetByteNr <= 1)
              {
                if (rawDataListInstance.IsAHwObject == false)
                {
                  if (currentFinishedListInstance.TargetByteNr == rawDataListInstance.TargetByteNr)
                  {
                    for (int j = 0; j < 8; ++j)
                    {
                      var bitNum = rawDataListInstance.TargetBitMask[0, 0, j];
                      if (bitNum != 255)
                      {
                        if (rawDataListInstance.IsAIecplObject == true)
                        {
                          currentFinishedListInstance.TargetBitMask[0, 0, bitNum] = bitNum;
                          currentFinishedListInstance.CoreObjectRef[bitNum] = rawDataListInstance.CoreObjectRef[bitNum];
                        }

                        if (rawDataListInstance.IsAPointer == true)
                        {
                          var pointerBitNum = rawDataListInstance.TargetBitMask[1, 0, bitNum];
                          if (pointerBitNum != 255)
                          {
                            currentFinishedListInstance.TargetBitMask[1, 0, pointerBitNum] = bitNum;
                            currentFinishedListInstance.CoreObjectRef[bitNum] = rawDataListInstance.CoreObjectRef[bitNum];
                          }
                        }
                      }
                    }
                  }
                }
                else
                {
                  if (currentFinishedListInstance.TargetByteNr == rawDataListInstance.TargetByteNr)
                  {
                    currentFinishedListInstance.IsAHwObject = true;
                    currentFinishedListInstance.HWAddressObject = rawDataListInstance.HWAddressObject;
                  }
                }
              }
            }
          }

          return;
        }
      }
    }

    /// <summary>
    /// Updates the data at a bit access of the display list.
    /// </summary>
    /// <param name="rawDataListInstance"> An object containing a bit access. </param>
    /// <param name="currentFinishedListInstance"> The last instance of the display list. </param>
    /// <param name="rawIdx"> The index of the cache. </param>
    /// <param name="rawDataList"> The cache. </param>
    private void UpdateBitAccess(IQMStructure rawDataListInstance, IQMStructure currentFinishedListInstance, int rawIdx, List<IQMStructure> rawDataList)
    {
      int[,,] targetBitMask = rawDataListInstance.TargetBitMask;
      var upper = targetBitMask.GetUpperBound(0);
      int upper1 = targetBitMask.GetUpperBound(1);
      int upper2 = targetBitMask.GetUpperBound(2);
      var bitFound = false;

      for (int i = targetBitMask.GetLowerBound(0); i <= upper && !bitFound; ++i)
      {
        for (int j = targetBitMask.GetLowerBound(1); j <= upper1 && !bitFound; ++j)
        {
          for (int k = targetBitMask.GetLowerBound(2); k <= upper2; ++k)
          {
            var bitNum = targetBitMask[i, j, k];
            if (bitNum == 255)
            {
              continue;
            }

            // Only the first used bit of the source mask is merged. The outer loops stop as soon
            // as one is found.
            bitFound = true;

            if (rawDataListInstance.IsAIecplObject == true && rawDataListInstance.IsOverLapping == false)
            {
              currentFinishedListInstance.TargetBitMask[0, 0, bitNum] = bitNum;
            }

            if (rawDataListInstance.IsAPointer == true)
            {
              currentFinishedListInstance.TargetBitMask[1, 0, bitNum] = bitNum;
            }

            // An existing reference is replaced only when it is a constant. A reference to a real
            // tag on that bit is kept.
            if (currentFinishedListInstance.CoreObjectRef[bitNum] != null &&
                !currentFinishedListInstance.CoreObjectRef[bitNum].IsTypeOf(ConstantData.FullName))
            {
              break;
            }

            currentFinishedListInstance.CoreObjectRef[bitNum] = rawDataListInstance.CoreObjectRef[bitNum];
            currentFinishedListInstance.IsOverLapping |= rawDataListInstance.IsOverLapping;
            currentFinishedListInstance.IsStructuredTag |= rawDataListInstance.IsStructuredTag;
            // For a structured tag, its length is carried over so the HW completeness check can
            // see all of its bytes.
            if (!rawDataListInstance.IsStructuredTag)
            {
              break;
            }

            currentFinishedListInstance.StructuredTagLength = rawDataListInstance.StructuredTagLength;
            break;
          }
        }
      }

      // When an address filter is active, the filter logic gets the merged item so it can adjust
      // the filtered breakdowns.
      if (this.FilterLogic.IsInputFilterSet || this.FilterLogic.IsOutputFilterSet)
      {
        this.FilterLogic.RemoveFilterValue(rawDataListInstance, rawDataList, rawIdx);
      }
    }

    /// <summary>
    /// Adds the data from a byte access into the list of data to be displayed.
    /// </summary>
    /// <param name="rawDataListInstance"> A known object in memory containing CPU address information. </param>
    /// <param name="currentFinishedListInstance"> The last or current instance of the display list. </param>
    /// <param name="finishedList"> The list of data to be displayed. </param>
    /// <param name="rawDataList"> The cache of data known in memory. </param>
    /// <param name="rawIdx"> The index of the known in memory cache. </param>
    private void AddByteAccess(IQMStructure rawDataListInstance, IQMStructure currentFinishedListInstance, List<IQMStructure> finishedList, List<IQMStructure> rawDataList, int rawIdx)
    {
      if (currentFinishedListInstance == null)
      {
        return;
      }

      var lastFinishedListItem = finishedList.Last();
      if (lastFinishedListItem != null)
      {
        int currentFinishedListIndex = finishedList.Count - 1;
        if (lastFinishedListItem.TargetByteNr < rawDataListInstance.TargetByteNr)
        {
          this.CreateNewEAMStructures(1, rawDataListInstance, finishedList, 0, rawDataList, rawIdx);
          return;
        }

        // The byte access falls on the last row itself, so it is merged there.
        if (lastFinishedListItem.TargetByteNr - rawDataListInstance.TargetByteNr < 1)
        {
          if (rawDataListInstance.IsAHwObject == false)
          {
            this.SetByteNrInWidthMask(rawDataListInstance, lastFinishedListItem, rawIdx, rawDataList);
          }

          return;
        }

        var addList = lastFinishedListItem.TargetByteNr - rawDataListInstance.TargetByteNr;
        if (currentFinishedListIndex > 1)
        {
          for (int i = 0; i <= addList; i++)
          {
            if (currentFinishedListIndex - i > -1)
            {
              currentFinishedListInstance = finishedList[currentFinishedListIndex - i];
              if (currentFinishedListInstance.TargetByteNr - rawDataListInstance.TargetByteNr < 1)
              {
                if (rawDataListInstance.IsAHwObject == false)
                {
                  this.SetByteNrInWidthMask(rawDataListInstance, currentFinishedListInstance, rawIdx, rawDataList);
                  currentFinishedListInstance.CoreObjectRef[8] = rawDataListInstance.CoreObjectRef[8];
                }
                else
                {
                  currentFinishedListInstance.IsAHwObject = true;
                  currentFinishedListInstance.HWAddressObject = rawDataListInstance.HWAddressObject;
                }
              }
            }
          }
          return;
        }
      }
    }

    /// <summary>
    /// Adds the data from a word access into the list of data to be displayed.
    /// </summary>
    /// <param name="rawDataListInstance"> The known in memory cache of data. </param>
    /// <param name="currentFinishedListInstance"> The current final list of data to be displayed. </param>
    /// <param name="finishedList"> The list of data to be displayed. </param>
    /// <param name="rawDataList"> The cache of data known in memory. </param>
    /// <param name="rawIdx"> The index of the known in memory cache. </param>
    private void AddWordAccess(IQMStructure rawDataListInstance, IQMStructure currentFinishedListInstance, List<IQMStructure> finishedList, List<IQMStructure> rawDataList, int rawIdx)
    {
      if (currentFinishedListInstance == null)
      {
        throw new ArgumentNullException(nameof(currentFinishedListInstance));
      }

      if (finishedList == null)
      {
        return;
      }

      var lastFinishedListItem = finishedList.Last();
      if (lastFinishedListItem != null)
      {
        int currentFinishedListIndex = finishedList.Count - 1;
        if (lastFinishedListItem.TargetByteNr < rawDataListInstance.TargetByteNr)
        {
          this.CreateNewEAMStructures(2, rawDataListInstance, finishedList, 0, rawDataList, rawIdx);
          return;
        }

        // Differences of 3, 2, 1 and 0 are handled each by its own branch below. A word updates
        // the row at its byte and the next row, and at difference 0 a new row is created for the
        // second byte.
        if (lastFinishedListItem.TargetByteNr - rawDataListInstance.TargetByteNr > 3)
        {
          var addList = lastFinishedListItem.TargetByteNr - rawDataListInstance.TargetByteNr;
          if (currentFinishedListIndex > 1)
          {
            for (int i = 0; i <= addList; i++)
            {
              if (currentFinishedListIndex - i > -1)
              {
                currentFinishedListInstance = finishedList[currentFinishedListIndex - i];
                if (currentFinishedListInstance.TargetByteNr - rawDataListInstance.TargetByteNr < 2)
                {
                  if (rawDataListInstance.IsAHwObject == false)
                  {
                    currentFinishedListInstance.IsAHwObject |= rawDataListInstance.IsAHwObject;
                    this.SetByteNrInWidthMask(rawDataListInstance, currentFinishedListInstance, rawIdx, rawDataList);
                    currentFinishedListInstance.CoreObjectRef[9 + (rawDataListInstance.TargetByteNr % 2)] = rawDataListInstance.CoreObjectRef[9 + (rawDataListInstance.TargetByteNr % 2)];
                  }
                  else
                  {
                    currentFinishedListInstance.IsAHwObject = rawDataListInstance.IsAHwObject;
                    currentFinishedListInstance.HWAddressObject = rawDataListInstance.HWAddressObject;
                  }
                }
              }
            }
          }
        }

        if (lastFinishedListItem.TargetByteNr - rawDataListInstance.TargetByteNr == 3 && currentFinishedListIndex > 1)
        {
          currentFinishedListInstance = finishedList[currentFinishedListIndex - 3];
          if (rawDataListInstance.IsAHwObject == false)
          {
            currentFinishedListInstance.IsAHwObject |= rawDataListInstance.IsAHwObject;
            this.SetByteNrInWidthMask(rawDataListInstance, currentFinishedListInstance, rawIdx, rawDataList);
            currentFinishedListInstance.CoreObjectRef[9 + (rawDataListInstance.TargetByteNr % 2)] = rawDataListInstance.CoreObjectRef[9 + (rawDataListInstance.TargetByteNr % 2)];
          }
          else
          {
            currentFinishedListInstance.IsAHwObject = rawDataListInstance.IsAHwObject;
            currentFinishedListInstance.HWAddressObject = rawDataListInstance.HWAddressObject;
          }

          currentFinishedListInstance = finishedList[currentFinishedListIndex - 2];
          if (rawDataListInstance.IsAHwObject == false)
          {
            currentFinishedListInstance.IsAHwObject |= rawDataListInstance.IsAHwObject;
            this.SetByteNrInWidthMask(rawDataListInstance, currentFinishedListInstance, rawIdx, rawDataList);
            currentFinishedListInstance.CoreObjectRef[9 + (rawDataListInstance.TargetByteNr % 2)] = rawDataListInstance.CoreObjectRef[9 + (rawDataListInstance.TargetByteNr % 2)];
          }
          else
          {
            currentFinishedListInstance.IsAHwObject = rawDataListInstance.IsAHwObject;
            currentFinishedListInstance.HWAddressObject = rawDataListInstance.HWAddressObject;
          }
        }

        if (lastFinishedListItem.TargetByteNr - rawDataListInstance.TargetByteNr == 2 && currentFinishedListIndex > 1)
        {
          currentFinishedListInstance = finishedList[currentFinishedListIndex - 2];
          if (rawDataListInstance.IsAHwObject == false)
          {
            currentFinishedListInstance.IsAHwObject |= rawDataListInstance.IsAHwObject;
            this.SetByteNrInWidthMask(rawDataListInstance, currentFinishedListInstance, rawIdx, rawDataList);
            currentFinishedListInstance.CoreObjectRef[9 + (rawDataListInstance.TargetByteNr % 2)] = rawDataListInstance.CoreObjectRef[9 + (rawDataListInstance.TargetByteNr % 2)];
          }
          else
          {
            currentFinishedListInstance.IsAHwObject = rawDataListInstance.IsAHwObject;
            currentFinishedListInstance.HWAddressObject = rawDataListInstance.HWAddressObject;
          }

          currentFinishedListInstance = finishedList[currentFinishedListIndex - 1];
          if (rawDataListInstance.IsAHwObject == false)
          {
            currentFinishedListInstance.IsAHwObject |= rawDataListInstance.IsAHwObject;
            this.SetByteNrInWidthMask(rawDataListInstance, currentFinishedListInstance, rawIdx, rawDataList);
            currentFinishedListInstance.CoreObjectRef[9 + (rawDataListInstance.TargetByteNr % 2)] = rawDataListInstance.CoreObjectRef[9 + (rawDataListInstance.TargetByteNr % 2)];
          }
          else
          {
            currentFinishedListInstance.IsAHwObject = rawDataListInstance.IsAHwObject;
            currentFinishedListInstance.HWAddressObject = rawDataListInstance.HWAddressObject;
          }
        }

        if (lastFinishedListItem.TargetByteNr - rawDataListInstance.TargetByteNr == 1 && currentFinishedListIndex > 0)
        {
          currentFinishedListInstance = finishedList[currentFinishedListIndex - 1];
          if (rawDataListInstance.IsAHwObject == false)
          {
            currentFinishedListInstance.IsAHwObject |= rawDataListInstance.IsAHwObject;
            this.SetByteNrInWidthMask(rawDataListInstance, currentFinishedListInstance, rawIdx, rawDataList);
            currentFinishedListInstance.CoreObjectRef[9 + (rawDataListInstance.TargetByteNr % 2)] = rawDataListInstance.CoreObjectRef[9 + (rawDataListInstance.TargetByteNr % 2)];
          }
          else
          {
            currentFinishedListInstance.IsAHwObject = rawDataListInstance.IsAHwObject;
            currentFinishedListInstance.HWAddressObject = rawDataListInstance.HWAddressObject;
          }

          currentFinishedListInstance = finishedList[currentFinishedListIndex];
          if (rawDataListInstance.IsAHwObject == false)
          {
            currentFinishedListInstance.IsAHwObject |= rawDataListInstance.IsAHwObject;
            this.SetByteNrInWidthMask(rawDataListInstance, currentFinishedListInstance, rawIdx, rawDataList);
            currentFinishedListInstance.CoreObjectRef[9 + (rawDataListInstance.TargetByteNr % 2)] = rawDataListInstance.CoreObjectRef[9 + (rawDataListInstance.TargetByteNr % 2)];
          }
          else
          {
            currentFinishedListInstance.IsAHwObject = rawDataListInstance.IsAHwObject;
            currentFinishedListInstance.HWAddressObject = rawDataListInstance.HWAddressObject;
          }
        }

        if (lastFinishedListItem.TargetByteNr - rawDataListInstance.TargetByteNr == 0)
        {
          currentFinishedListInstance = finishedList[currentFinishedListIndex];
          if (rawDataListInstance.IsAHwObject == false)
          {
            currentFinishedListInstance.IsAHwObject |= rawDataListInstance.IsAHwObject;
            this.SetByteNrInWidthMask(rawDataListInstance, currentFinishedListInstance, rawIdx, rawDataList);
            currentFinishedListInstance.CoreObjectRef[9 + (rawDataListInstance.TargetByteNr % 2)] = rawDataListInstance.CoreObjectRef[9 + (rawDataListInstance.TargetByteNr % 2)];
          }
          else
          {
            currentFinishedListInstance.IsAHwObject = rawDataListInstance.IsAHwObject;
            currentFinishedListInstance.HWAddressObject = rawDataListInstance.HWAddressObject;
          }

          // The word's second byte has no row yet, so one row is created at offset 1.
          this.CreateNewEAMStructures(1, rawDataListInstance, finishedList, 1, rawDataList, rawIdx);
          return;
        }
      }
    }

    /// <summary>
    /// Adds the data from a L word access into the list of data to be displayed.
    /// </summary>
    /// <param name="rawDataItem"> The known in memory cache of data. </param>
    /// <param name="currentFinishedListItem"> The current final list of data to be displayed. </param>
    /// <param name="finishedList"> The list of data to be displayed. </param>
    /// <param name="rawDataList"> The cache of data known in memory. </param>
    /// <param name="rawIdx"> The index of the known in memory cache. </param>
    private void AddLWordAccess(IQMStructure rawDataItem, IQMStructure currentFinishedListItem, List<IQMStructure> finishedList, List<IQMStructure> rawDataList, int rawIdx)
    {
      if (currentFinishedListItem == null)
      {
        throw new ArgumentNullException(nameof(currentFinishedListItem));
      }

      if (finishedList == null || finishedList.Count == 0)
      {
        return;
      }

      var finishedListIndex = finishedList.Count - 1;
      var lastFinishedListItem = finishedList[finishedListIndex];

      var addList = lastFinishedListItem.TargetByteNr - rawDataItem.TargetByteNr;
      if (addList < 0)
      {
        this.CreateNewEAMStructures(8, rawDataItem, finishedList, 0, rawDataList, rawIdx);

        return;
      }

      if (addList > 7)
      {
        if (finishedListIndex > 1)
        {
          for (int counterIndex = 0; counterIndex <= addList; ++counterIndex)
          {
            var index = finishedListIndex - counterIndex;
            if (index > -1)
            {
              currentFinishedListItem = finishedList[index];
              var currentByteNr = currentFinishedListItem.TargetByteNr - rawDataItem.TargetByteNr;
              if (currentByteNr < 8)
              {
                if (rawDataItem.IsAHwObject == false)
                {
                  this.CopyCellValue(rawDataItem, currentFinishedListItem, OperandWidth.L8, rawIdx, rawDataList);
                }
                else
                {
                  currentFinishedListItem.IsAHwObject = rawDataItem.IsAHwObject;
                }
              }
            }
          }

          return;
        }
      }
      else
      {
        if (addList == 7)
        {
          for (int intCounter = addList; intCounter >= 0; --intCounter)
          {
            var index = finishedListIndex - intCounter;
            if (index > -1)
            {
              currentFinishedListItem = finishedList[index];
              if (rawDataItem.IsAHwObject == false)
              {
                this.CopyCellValue(rawDataItem, currentFinishedListItem, OperandWidth.L8, rawIdx, rawDataList);
              }
              else
              {
                currentFinishedListItem.IsAHwObject = rawDataItem.IsAHwObject;
              }
            }
          }

          return;
        }

        for (int counterIdx = addList; counterIdx >= 0; --counterIdx)
        {
          var index = finishedListIndex - counterIdx;
          if (index > -1)
          {
            currentFinishedListItem = finishedList[index];
            this.CopyCellValue(rawDataItem, currentFinishedListItem, OperandWidth.L8, rawIdx, rawDataList);
          }
        }

        // This completes the 8 bytes of a long word. For example, with the last row at 21 and the
        // access at 20, rows 20 and 21 are updated and 6 new rows 22 to 27 are created.
        this.CreateNewEAMStructures(7 - addList, rawDataItem, finishedList, 1 + addList, rawDataList, rawIdx);
      }
    }

    /// <summary>
    /// Copies the cell value of the given width into the display list item.
    /// </summary>
    /// <param name="rawDataItem"> The known in memory cache of data. </param>
    /// <param name="currentFinishedListItem"> The current item of the display list. </param>
    /// <param name="width"> The operand width. </param>
    /// <param name="rawIndex"> The index of the known in memory cache. </param>
    /// <param name="rawDataList"> The cache of data known in memory. </param>
    private void CopyCellValue(IQMStructure rawDataItem, IQMStructure currentFinishedListItem, OperandWidth width, int rawIndex, List<IQMStructure> rawDataList)
    {
      currentFinishedListItem.IsAHwObject |= rawDataItem.IsAHwObject;
      this.SetByteNrInWidthMask(rawDataItem, currentFinishedListItem, rawIndex, rawDataList);
      int columnIndex = XRefUtilities.GetIQMColumnIdx(width, rawDataItem.TargetByteNr);
      currentFinishedListItem.CoreObjectRef[columnIndex] = rawDataItem.CoreObjectRef[columnIndex];
    }

    /// <summary>
    /// Adds the data from a long access into the list of data to be displayed.
    /// </summary>
    /// <param name="rawDataListInstance"> A known object in memory containing CPU address information. </param>
    /// <param name="currentFinishedListInstance"> The last or current instance of the display list. </param>
    /// <param name="finishedList"> The list of data to be displayed. </param>
    /// <param name="rawDataList"> The cache of data known in memory. </param>
    /// <param name="rawIdx"> The index of the known in memory cache. </param>
    private void AddLongAccess(IQMStructure rawDataListInstance, IQMStructure currentFinishedListInstance, List<IQMStructure> finishedList, List<IQMStructure> rawDataList, int rawIdx)
    {
      if (currentFinishedListInstance == null)
      {
        throw new ArgumentNullException(nameof(currentFinishedListInstance));
      }

      if (finishedList == null)
      {
        return;
      }

      var currentFinishedListIndex = finishedList.Count - 1;
      var lastFinishedListItem = finishedList[currentFinishedListIndex];

      if (lastFinishedListItem.TargetByteNr >= rawDataListInstance.TargetByteNr)
      {
        var differenceBetweenLastAndCurrent = lastFinishedListItem.TargetByteNr - rawDataListInstance.TargetByteNr;
        currentFinishedListInstance = this.SetCurrentFinishedLastInstance(rawDataListInstance, finishedList, rawDataList, rawIdx, currentFinishedListIndex, differenceBetweenLastAndCurrent);

        // Each branch tops up to 8 bytes. Difference 3 means 4 rows exist (0 to 3), so 4 more
        // start at offset 4. Difference 0 means 1 row exists, so 7 more start at offset 1.
        if (differenceBetweenLastAndCurrent == 3)
        {
          this.CreateNewEAMStructures(4, rawDataListInstance, finishedList, 4, rawDataList, rawIdx);
        }

        if (differenceBetweenLastAndCurrent == 2)
        {
          this.CreateNewEAMStructures(5, rawDataListInstance, finishedList, 3, rawDataList, rawIdx);
        }

        if (differenceBetweenLastAndCurrent == 1)
        {
          this.CreateNewEAMStructures(6, rawDataListInstance, finishedList, 2, rawDataList, rawIdx);
        }

        if (differenceBetweenLastAndCurrent == 0)
        {
          this.CreateNewEAMStructures(7, rawDataListInstance, finishedList, 1, rawDataList, rawIdx);
        }
      }
      else
      {
        this.CreateNewEAMStructures(8, rawDataListInstance, finishedList, 0, rawDataList, rawIdx);
      }
    }

    /// <summary>
    /// Updates the data at a byte access of the display list.
    /// </summary>
    /// <param name="rawDataListInstance"> An object containing a byte access. </param>
    /// <param name="currentFinishedListInstance"> The last instance of the display list. </param>
    /// <param name="rawIdx"> The index of the cache. </param>
    /// <param name="rawDataList"> The cache. </param>
    private void UpdateByteAccess(IQMStructure rawDataListInstance, IQMStructure currentFinishedListInstance, int rawIdx, List<IQMStructure> rawDataList)
    {
      // Only accesses from IEC or pointer elements are transferred into the width mask, hardware objects are skipped.
      if (!rawDataListInstance.IsAHwObject)
      {
        if (rawDataListInstance.IsAPointer)
        {
          this.UpdateBitAccess(rawDataListInstance, currentFinishedListInstance, rawIdx, rawDataList);
        }

        // Only the first 7 width slots are searched here, unlike the 8 used elsewhere.
        for (int i = 0; i < 7; ++i)
        {
          if (currentFinishedListInstance.TargetWidthMask[i, 1] == 0)
          {
            currentFinishedListInstance.TargetWidthMask.SetValue(rawDataListInstance.TargetByteNr, i, 0);
            currentFinishedListInstance.TargetWidthMask.SetValue(rawDataListInstance.TargetWidthMask[0, 1], i, 1);
            currentFinishedListInstance.CoreObjectRef[8] = rawDataListInstance.CoreObjectRef[8];
            break;
          }
        }
      }

      // Update other breakdowns where the byte access object was filtered.
      if (this.FilterLogic.IsInputFilterSet || this.FilterLogic.IsOutputFilterSet)
      {
        this.FilterLogic.RemoveFilterValue(rawDataListInstance, rawDataList, rawIdx);
      }
    }

    /// <summary>
    /// Updates the data at a word access of the display list.
    /// </summary>
    /// <param name="rawDataListInstance"> An object containing a word access. </param>
    /// <param name="currentFinishedListInstance"> The last instance of the display list. </param>
    /// <param name="finishedList"> The display list. </param>
    /// <param name="finishedListIdx"> The index of the display list. </param>
    /// <param name="rawDataList"> The cache. </param>
    /// <param name="rawIdx"> The index of the cache. </param>
    private void UpdateWordAccess(IQMStructure rawDataListInstance, IQMStructure currentFinishedListInstance, List<IQMStructure> finishedList, int finishedListIdx, List<IQMStructure> rawDataList, int rawIdx)
    {
      // Hardware items carry no width information, so they leave the word breakdown unchanged.
      if (rawDataListInstance.IsAHwObject)
      {
        return;
      }

      this.SetByteNrInWidthMask(rawDataListInstance, currentFinishedListInstance, rawIdx, rawDataList);
      // A word needs a second row. If none exists, it is created at the next byte.
      if (finishedList.Count > finishedListIdx + 1)
      {
        IQMStructure secondInstance = finishedList[finishedListIdx + 1];
        this.SetByteNrInWidthMask(rawDataListInstance, secondInstance, rawIdx, rawDataList);

        currentFinishedListInstance.CoreObjectRef[9 + (rawDataListInstance.TargetByteNr % 2)] = rawDataListInstance.CoreObjectRef[9 + (rawDataListInstance.TargetByteNr % 2)];
        secondInstance.CoreObjectRef[9 + (rawDataListInstance.TargetByteNr % 2)] = rawDataListInstance.CoreObjectRef[9 + (rawDataListInstance.TargetByteNr % 2)];
      }
      else
      {
        this.CreateNewEAMStructures(1, rawDataListInstance, finishedList, 1, rawDataList, rawIdx);
      }
    }

    /// <summary>
    /// Adds the data from a double access into the list of data to be displayed.
    /// </summary>
    /// <param name="rawDataListInstance"> A known object in memory containing CPU address information. </param>
    /// <param name="currentFinishedListInstance"> The last or current instance of the display list. </param>
    /// <param name="finishedList"> The list of data to be displayed. </param>
    /// <param name="rawDataList"> The cache of data known in memory. </param>
    /// <param name="rawIdx"> The index of the known in memory cache. </param>
    private void AddDoubleAccess(IQMStructure rawDataListInstance, IQMStructure currentFinishedListInstance, List<IQMStructure> finishedList, List<IQMStructure> rawDataList, int rawIdx)
    {
      if (currentFinishedListInstance == null)
      {
        throw new ArgumentNullException(nameof(currentFinishedListInstance));
      }

      if (finishedList == null)
      {
        return;
      }

      var currentFinishedListIndex = finishedList.Count - 1;
      var lastFinishedListItem = finishedList[currentFinishedListIndex];

      if (lastFinishedListItem.TargetByteNr >= rawDataListInstance.TargetByteNr)
      {
        var differenceBetweenLastAndCurrent = lastFinishedListItem.TargetByteNr - rawDataListInstance.TargetByteNr;

        if (differenceBetweenLastAndCurrent > 3)
        {
          if (currentFinishedListIndex > 1)
          {
            currentFinishedListInstance = this.SetCurrentFinishedLastInstance(rawDataListInstance, finishedList, rawDataList, rawIdx, currentFinishedListIndex, differenceBetweenLastAndCurrent);
          }
        }
        else
        {
          currentFinishedListInstance = this.SetCurrentFinishedLastInstance(rawDataListInstance, finishedList, rawDataList, rawIdx, currentFinishedListIndex, differenceBetweenLastAndCurrent);
          // The 4 bytes of a double word are completed. For example, with the last row at 21 and
          // the access at 20 (difference 1), rows 20 and 21 are updated and 2 new rows 22 and 23
          // are created.
          this.CreateNewEAMStructures(3 - differenceBetweenLastAndCurrent, rawDataListInstance, finishedList, differenceBetweenLastAndCurrent + 1, rawDataList, rawIdx);
        }
      }
      else
      {
        this.CreateNewEAMStructures(4, rawDataListInstance, finishedList, 0, rawDataList, rawIdx);
      }
    }

    /// <summary>
    /// Updates the display list entries from the last index back by the given difference.
    /// </summary>
    /// <param name="rawDataListInstance"> An object containing a double access. </param>
    /// <param name="finishedList"> The display list. </param>
    /// <param name="rawDataList"> The cache. </param>
    /// <param name="rawIdx"> The index of the cache. </param>
    /// <param name="lastIndex"> The last index. </param>
    /// <param name="diff"> The difference. </param>
    /// <returns> Returns a IQ structure. </returns>
    private IQMStructure SetCurrentFinishedLastInstance(IQMStructure rawDataListInstance, List<IQMStructure> finishedList, List<IQMStructure> rawDataList, int rawIdx, int lastIndex, int diff)
    {
      IQMStructure ret = null;
      if (lastIndex - diff >= 0)
      {
        // This walks the rows from lastIndex - diff to lastIndex, the rows that already cover the
        // access. It returns null when the list holds fewer rows than diff + 1.
        for (int i = lastIndex - diff; i <= lastIndex; ++i)
        {
          ret = finishedList[i];
          if (rawDataListInstance.IsAHwObject == false)
          {
            ret.IsAHwObject |= rawDataListInstance.IsAHwObject;
            this.SetByteNrInWidthMask(rawDataListInstance, ret, rawIdx, rawDataList);
            ret.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)] =
              rawDataListInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)];
          }
          else
          {
            ret.IsAHwObject = rawDataListInstance.IsAHwObject;
            ret.HWAddressObject = rawDataListInstance.HWAddressObject;
          }
        }
      }

      return ret;
    }

    /// <summary>
    /// Updates the data at a L word access of the display list.
    /// </summary>
    /// <param name="rawDataItem"> An object containing a L word access. </param>
    /// <param name="currentConditionedListItem"> The last instance of the display list. </param>
    /// <param name="conditionedList"> The display list. </param>
    /// <param name="conditionedListIndex"> The index of the display list. </param>
    private void UpdateLWordAccess(IQMStructure rawDataItem, IQMStructure currentConditionedListItem, List<IQMStructure> conditionedList, int conditionedListIndex)
    {
      // The column is chosen by the byte's position within 8. For example, byte 13 gives column 15
      // + 5 = 20.
      var index = rawDataItem.TargetByteNr % 8;
      var startIndex = 15 + index;

      // A long word spans up to 8 rows from the current index. Rows that do not exist yet are not
      // created here.
      for (int counter = 0; counter < 8; ++counter)
      {
        if (conditionedList.Count > conditionedListIndex + counter)
        {
          IQMStructure iqmItem = conditionedList[conditionedListIndex + counter];
          for (int j = 0; j < 8; ++j)
          {
            if (iqmItem.TargetWidthMask[j, 1] == 0)
            {
              iqmItem.CoreObjectRef[startIndex] = rawDataItem.CoreObjectRef[startIndex];
              iqmItem.TargetWidthMask.SetValue(rawDataItem.TargetByteNr, j, 0);
              iqmItem.TargetWidthMask.SetValue(rawDataItem.TargetWidthMask[0, 1], j, 1);
              break;
            }
          }

          currentConditionedListItem.CoreObjectRef[startIndex] = rawDataItem.CoreObjectRef[startIndex];
        }
      }
    }

    /// <summary>
    /// Updates the data at a double access of the display list.
    /// </summary>
    /// <param name="rawDataListInstance"> An object containing a double access. </param>
    /// <param name="currentFinishedListInstance"> The last instance of the display list. </param>
    /// <param name="finishedList"> The display list. </param>
    /// <param name="finishedListIdx"> The index of the display list. </param>
    /// <param name="rawDataList"> The cache. </param>
    /// <param name="rawIdx"> The index of the cache. </param>
    private void UpdateDoubleAccess(IQMStructure rawDataListInstance, IQMStructure currentFinishedListInstance, List<IQMStructure> finishedList, int finishedListIdx, List<IQMStructure> rawDataList, int rawIdx)
    {
      if (!rawDataListInstance.IsAHwObject)
      {
        this.SetByteNrInWidthMask(rawDataListInstance, currentFinishedListInstance, rawIdx, rawDataList);
        if (rawDataListInstance.IsAPointer)
        {
          this.UpdateBitAccess(rawDataListInstance, currentFinishedListInstance, rawIdx, rawDataList);
        }

        currentFinishedListInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)] =
          rawDataListInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)];
        // The double word updates the rows that follow it and creates the missing ones up to 4
        // bytes.
        if (finishedList.Count > finishedListIdx + 1)
        {
          var secondInstance = finishedList[finishedListIdx + 1];
          this.SetByteNrInWidthMask(rawDataListInstance, secondInstance, rawIdx, rawDataList);

          secondInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)] =
            rawDataListInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)];

          if (finishedList.Count > finishedListIdx + 2)
          {
            secondInstance = finishedList[finishedListIdx + 2];
            this.SetByteNrInWidthMask(rawDataListInstance, secondInstance, rawIdx, rawDataList);

            secondInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)] =
              rawDataListInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)];
          }
          else if (finishedList.Count <= finishedListIdx + 3)
          {
            this.CreateNewEAMStructures(2, rawDataListInstance, finishedList, 2, rawDataList, rawIdx);
          }

          if (finishedList.Count > finishedListIdx + 3)
          {
            secondInstance = finishedList[finishedListIdx + 3];
            this.SetByteNrInWidthMask(rawDataListInstance, secondInstance, rawIdx, rawDataList);

            secondInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)] =
              rawDataListInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)];
          }
          else
          {
            this.CreateNewEAMStructures(1, rawDataListInstance, finishedList, 3, rawDataList, rawIdx);
          }
        }
        else
        {
          this.CreateNewEAMStructures(3, rawDataListInstance, finishedList, 1, rawDataList, rawIdx);
        }
      }
    }

    /// <summary>
    /// Creates a new entry for the list of data to be displayed.
    /// </summary>
    /// <param name="instances"> An index to the quantity of entries to be added to the list. </param>
    /// <param name="rawDataItem"> The item in the cache to be added to the list. </param>
    /// <param name="conditionedDataList"> The list of data to be added to. </param>
    /// <param name="startAddress"> The target byte number of the data to be added. </param>
    /// <param name="rawDataList"> The cache of data known in memory. </param>
    /// <param name="rawIdx"> The index of the known in memory cache. </param>
    private void CreateNewEAMStructures(int instances, IQMStructure rawDataItem, List<IQMStructure> conditionedDataList, int startAddress, List<IQMStructure> rawDataList, int rawIdx)
    {
      if (conditionedDataList == null)
      {
        return;
      }

      // Section which deals with cache objects to be filtered out and de-activated (from the display list of data).
      if (this.FilterLogic.IsInputFilterSet || this.FilterLogic.IsOutputFilterSet)
      {
        // When a filter is active, the filter logic can take the item over, and no rows are
        // created for it here.
        if (this.FilterLogic.CreateFilterSpezificTags(rawDataItem, conditionedDataList, rawDataList, rawIdx))
        {
          return;
        }
      }

      for (int outerCount = 0; outerCount < instances; ++outerCount)
      {
        IQMStructure iqmStructure = new IQMStructure();
        // Only single-byte rows inherit the bit mask. The additional rows of a multi-byte access
        // would otherwise show bits that belong to its first byte.
        if (instances == 1)
        {
          iqmStructure.TargetBitMask = (int[,,])rawDataItem.TargetBitMask.Clone();
        }

        iqmStructure.TargetRange = rawDataItem.TargetRange;
        // startAddress is an offset from the access's own byte, used when earlier bytes already
        // have rows. For example, byte 20 with offset 1 and 3 instances gives rows 21, 22 and 23.
        iqmStructure.TargetByteNr = rawDataItem.TargetByteNr + startAddress + outerCount;
        // The arrays are cloned, so later updates on one row do not change the other rows of the
        // same access.
        iqmStructure.TargetWidthMask = (int[,])rawDataItem.TargetWidthMask.Clone();
        iqmStructure.CoreObjectRef = rawDataItem.CoreObjectRef.Clone() as ICoreObject[];
        iqmStructure.IsAHwObject = rawDataItem.IsAHwObject;
        iqmStructure.IsAPointer = rawDataItem.IsAPointer;
        iqmStructure.IsAIecplObject = rawDataItem.IsAIecplObject;
        iqmStructure.IsOverLapping = rawDataItem.IsOverLapping;
        iqmStructure.IsStructuredTag = rawDataItem.IsStructuredTag;
        iqmStructure.StructuredTagLength = rawDataItem.StructuredTagLength;
        conditionedDataList.Add(iqmStructure);
      }
    }

    /// <summary>
    /// Sets a byte number in the W Mask.
    /// </summary>
    /// <param name="rawDataListInstance"> The known in memory cache of data. </param>
    /// <param name="currentFinishedListInstance"> The last instance of the display list. </param>
    /// <param name="rawIdx"> The known byte number. </param>
    /// <param name="rawDataList"> The cache. </param>
    private void SetByteNrInWidthMask(IQMStructure rawDataListInstance, IQMStructure currentFinishedListInstance, int rawIdx, List<IQMStructure> rawDataList)
    {
      // Accesses are recorded in the first free width slot, where width 0 marks free. At most 8
      // accesses per row are kept, and further ones are dropped.
      for (int i = 0; i < 8; ++i)
      {
        if (currentFinishedListInstance.TargetWidthMask[i, 1] == 0)
        {
          currentFinishedListInstance.CoreObjectRef[8] = rawDataListInstance.CoreObjectRef[8];
          currentFinishedListInstance.TargetWidthMask.SetValue(rawDataListInstance.TargetByteNr, i, 0);
          currentFinishedListInstance.TargetWidthMask.SetValue(rawDataListInstance.TargetWidthMask[0, 1], i, 1);
          break;
        }
      }

      // Pointer accesses of the same byte also update the bit access.
      if (rawDataListInstance.IsAPointer && currentFinishedListInstance.TargetByteNr == rawDataListInstance.TargetByteNr)
      {
        this.UpdateBitAccess(rawDataListInstance, currentFinishedListInstance, rawIdx, rawDataList);
      }
    }

    /// <summary>
    /// Returns all referenced tags as cached definitions in a collection.
    /// </summary>
    /// <returns>A complex object containing properties of a particular variable.</returns>
    private System.Collections.IEnumerable GetAllReferencedTags()
    {
      IList<string> inputFilterValues = new List<string>();
      IList<string> outputFilterValues = new List<string>();

      // The tag query is narrowed to the filtered addresses only when a filter is set. Otherwise
      // empty lists are passed.
      if (this.FilterLogic.IsInputFilterSet)
      {
        inputFilterValues = this.FilterLogic.AssignmentFilterObject.Input.Values;
      }

      if (this.FilterLogic.IsOutputFilterSet)
      {
        outputFilterValues = this.FilterLogic.AssignmentFilterObject.Output.Values;
      }

      System.Collections.IEnumerable referencedTags;
      this.FrameInformation.IdentQueryService.TryGetUsedTagsOfTypeInputOutput(inputFilterValues, outputFilterValues, out referencedTags);
      return referencedTags;
    }

    /// <summary>
    /// Gets the Hardware address objects.
    /// </summary>
    /// <param name="parent">
    /// The parent.
    /// </param>
    public void GetHwAddressObjects(ICoreObject parent)
    {
      if (parent == null)
      {
        return;
      }

      if (this.FrameInformation.TargetProgram == null)
      {
        return;
      }

      // Hardware is read only for checked ranges and when at least one view option is on.
      if (this.FilterLogic.ViewFilterOptions.UsedAddresses || this.FilterLogic.ViewFilterOptions.FreeHardwareAddresses)
      {
        if (this.FilterLogic.AssignmentFilterObject.InputChecked)
        {
          this.m_HWInputAddresses = this.GetLinkedAddressFromHardware(parent, SimaticAddressRange.PE);
        }

        if (this.FilterLogic.AssignmentFilterObject.OutputChecked)
        {
          this.m_HWOutputAddresses = this.GetLinkedAddressFromHardware(parent, SimaticAddressRange.PA);
        }
      }
    }

    /// <summary>
    /// Gets the linked address from hardware.
    /// </summary>
    /// <param name="parent">
    /// The parent.
    /// </param>
    /// <param name="addressRange">
    /// The address range.
    /// </param>
    /// <returns>
    /// A dictionary of classes.
    /// </returns>
    private IDictionary<ObjectId, IEnumerable<IPropertyContainer>> GetLinkedAddressFromHardware(ICoreObject parent, SimaticAddressRange addressRange)
    {
      var addressNavigationService = this.GetAddressNavigationService();
      // The returned map goes from the hardware object id to its address containers.
      var linkedAddressofObj = addressNavigationService.GetAddressees(parent, addressRange, null);
      return linkedAddressofObj;
    }

    /// <summary>
    /// Determines whether [is valid] [the specified key value pair].
    /// </summary>
    /// <param name="kvp">
    /// The KVP.
    /// </param>
    /// <returns>
    /// <c>true</c> if [is valid] [the specified key value pair]; otherwise, <c>false</c>.
    /// </returns>
    private bool IsValid(KeyValuePair<IPropertyContainer, ObjectId> kvp)
    {
      if (kvp.Key != null)
      {
        // Entries whose ObjectId prints as "{0-0}" are not taken as hardware, and neither are
        // entries without a property container.
        return kvp.Value.ToString().Equals("{0-0}") == false;
      }

      return false;
    }

    /// <summary>
    /// Compares the IQM structure items to see if the target byte objects are greater or less than items on the list.
    /// The list's value will be result or could be null.
    /// </summary>
    internal class IQMStructureComparer : IComparer<IQMStructure>
    {
      /// <summary>
      /// Compares the target byte numbers in different IQMStructure objects.
      /// </summary>
      /// <param name="x">
      /// The first cache object.
      /// </param>
      /// <param name="y">
      /// The second cache object.
      /// </param>
      /// <returns>
      /// The comparison value of the target byte number.
      /// </returns>
      public int Compare(IQMStructure x, IQMStructure y)
      {
        // A null on either side compares as equal, so nulls keep no defined position in the sort.
        // MakeDomainGridObjects skips them afterwards.
        if (x == null || y == null)
        {
          return 0;
        }

        // Within one byte the wider access sorts first, because the widths are compared in
        // reverse. The widest access then creates the rows for that byte, and the narrower
        // accesses that follow only update those rows in MakeDomainGridObjects.
        if (x.TargetByteNr == y.TargetByteNr)
          return y.TargetWidthMask[0, 1].CompareTo(x.TargetWidthMask[0, 1]);

        return x.TargetByteNr.CompareTo(y.TargetByteNr);
      }
    }

    /// <summary>
    /// Helper for structured tags.
    /// </summary>
    internal class StructuredTagHelper
    {
      /// <summary>
      /// Checks whether the complete structure tag is completely covered in HW, i.e. all Bytes of this structure tag are configured in HW (not partially configured in HW).
      /// </summary>
      /// <param name="gridObj">The Grid object.</param>
      /// <param name="hwAddresses">The hardware addresses.</param>
      /// <returns>True if the complete structure tag is configured in HW.</returns>
      internal static bool IsStructuredTagCompletelyConfiguredInHardware(IIQMStructure gridObj, IList<int> hwAddresses)
      {
        // The bit length is rounded up to whole bytes. For example, 20 bits give 3 bytes, so a
        // structured tag at byte 4 needs HW on bytes 4, 5 and 6.
        var divided = gridObj.StructuredTagLength / 8;
        if (gridObj.StructuredTagLength % 8 > 0)
        {
          divided += 1;
        }

        var startAddress = gridObj.TargetByteNr;
        var structuredRange = Enumerable.Range(startAddress, divided);

        // One missing byte is enough to count the tag as only partly configured.
        return structuredRange.All(address => hwAddresses.Contains(address));
      }
    }
  }
}
