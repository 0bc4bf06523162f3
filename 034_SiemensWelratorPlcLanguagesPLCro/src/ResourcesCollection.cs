/*
 * Gathers memory usage and I/O channel usage for one target program and writes the totals into a
 * ResourcesFactory. ExecuteQuery dispatches on the Policy string. Under "All" it resets the
 * factory, collects every block category, the tags and the channels, then appends fixed summary
 * rows. A single-category policy instead adds one ResourcesItem per block found. The per-block
 * collectors add to this class's per-category properties and to the factory totals only while
 * Policy is "All". Used channels are counted only where they match a configured channel, so
 * configured channels must be collected first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.Variables.DataType.Flexible;
using Siemens.Welrator.Lang.TagSystem.Internal;
using Siemens.Welrator.Lang.Toolbox.Tia;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Infrastructure.Impl.PLCoreObject;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using HA = Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses;
using HC = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using HHw = Siemens.Welrator.HwConfiguration.Basics;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
  /// <summary>
  /// Grid collection whose rows are ResourcesItem objects. It also exposes the per-category sums,
  /// compile flags and "structured" flags that ExecuteQuery fills.
  /// </summary>
  internal class ResourcesCollection : PSCollectionBase
  {
    /// <summary>
    /// Supplies the target program through FrameInformation and receives every summed total and
    /// channel count.
    /// </summary>
    internal ResourcesFactory ResourcesFactory { get; set; }
    private Automation.DomainServices.ITagService m_TagService;
    /// <summary>
    /// Loaded by name through the DLC manager on first access. A failed load or a type mismatch
    /// leaves the field null, so the load is tried again on the next access.
    /// </summary>
    private Automation.DomainServices.ITagService TagService
    {
      get
      {
        if (m_TagService == null)
        {
          m_TagService = WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.TagService") as Automation.DomainServices.ITagService;
        }
        return m_TagService;
      }
    }
    private HHw.Basics.IHwcnBasicsFacade m_HwcnBasicFacade;
    /// <summary>
    /// Cached the same way as TagService. It may yield null, which GetHWCNAttributeValue checks
    /// before use.
    /// </summary>
    private HHw.Basics.IHwcnBasicsFacade HwcnBasicFacade
    {
      get
      {
        return m_HwcnBasicFacade ?? (m_HwcnBasicFacade = WorkingContext.DlcManager.LoadByDlcId<HHw.Basics.IHwcnBasicsFacade>(DlcIds.Hwcn.HwcnBasicsFacade));
      }
    }
    private ITagMemorySize m_TagMemorySize;
    /// <summary>
    /// Loaded lazily by name and used by the tag load-memory and tag retain-memory helpers.
    /// </summary>
    private ITagMemorySize TagMemorySize
    {

      get
      {
        if (m_TagMemorySize == null)
        {
          m_TagMemorySize = WorkingContext.DlcManager.Load("Siemens.Welrator.PlcLanguages.BlockLogic.TagMemorySize") as ITagMemorySize;
        }

        return m_TagMemorySize;
      }
    }

    /// <summary>
    /// Set by the "RetainMemoryOnly" policy. While true, CollectMemoryValues gathers only retentive
    /// memory per block and skips load memory, work memory and motion weights.
    /// </summary>
    internal bool IsCollectRetainMemoryOnly { get; set; }

    /// <summary>
    /// Per-category load-memory sums, added only while Policy is "All" and only from positive item
    /// values. UsedTagsLoadMemory is instead assigned whole from the tag memory service.
    /// </summary>
    internal long UsedOBLoadMemory { get; private set; }
    internal long UsedFCLoadMemory { get; private set; }
    internal long UsedFBLoadMemory { get; private set; }
    internal long UsedDBLoadMemory { get; private set; }
    internal long UsedSMCLoadMemory { get; private set; }
    internal long UsedUDTLoadMemory { get; private set; }
    internal long UsedTagsLoadMemory { get; private set; }
    /// <summary>
    /// Per-category work-memory sums. DB and SMC are summed here even when the factory books them
    /// as data work memory.
    /// </summary>
    internal long UsedOBWorkMemory { get; private set; }
    internal long UsedFCWorkMemory { get; private set; }
    internal long UsedFBWorkMemory { get; private set; }
    internal long UsedDBWorkMemory { get; private set; }
    internal long UsedSMCWorkMemory { get; private set; }
    internal long UsedUDTWorkMemory { get; private set; }
    /// <summary>
    /// Only DB blocks, SMC blocks and tags carry retentive memory in this class.
    /// </summary>
    internal long UsedDBRetainMemory { get; private set; }
    internal long UsedSMCRetainMemory { get; private set; }
    internal long UsedTagsRetainMemory { get; private set; }
    internal long UsedSmcWeight { get; private set; }
    internal long UsedSmcExtWeight { get; private set; }
    /// <summary>
    /// Start true in the constructor. CollectLoadMemory clears a flag when any block of that
    /// category reports a negative load memory. No block can set a flag back to true.
    /// </summary>
    internal bool AreAllOBsCompiled { get; private set; }
    internal bool AreAllFCsCompiled { get; private set; }
    internal bool AreAllFBsCompiled { get; private set; }
    internal bool AreAllDBsCompiled { get; private set; }
    internal bool AreAllUDTsCompiled { get; private set; }
    internal bool AreAllSmcDBsCompiled { get; private set; }

    /// <summary>
    /// True when the category's object query returned at least one object, including TRef objects
    /// that were not collected.
    /// </summary>
    internal bool IsOBStructured { get; private set; }
    internal bool IsFBStructured { get; private set; }
    internal bool IsFCStructured { get; private set; }
    internal bool IsDBStructured { get; private set; }
    internal bool IsUDTStructured { get; private set; }
    internal bool IsSMCStructured { get; private set; }
    /// <summary>
    /// Yields false when no target info is available for the target program.
    /// </summary>
    public bool IsClassicPlc { get { return IecplUtilities.GetTargetInfo(ResourcesFactory.FrameInformation.TargetProgram)?.IsClassicPLC ?? false; } }

    /// <summary>
    /// Encoded configured channels. Digital entries come from IOAddress.Create per bit; analog
    /// entries are the absolute start byte of each two-byte channel.
    /// </summary>
    private readonly HashSet<int> m_ConfiguredDiChannels = new HashSet<int>();
    private readonly HashSet<int> m_ConfiguredDoChannels = new HashSet<int>();
    private readonly HashSet<int> m_ConfiguredAiChannels = new HashSet<int>();
    private readonly HashSet<int> m_ConfiguredAoChannels = new HashSet<int>();
    /// <summary>
    /// Used channels. Each entry is also present in the matching configured set, and the HashSet
    /// counts each channel once however many tags address it.
    /// </summary>
    private readonly HashSet<int> m_UsedDiChannels = new HashSet<int>();
    private readonly HashSet<int> m_UsedDoChannels = new HashSet<int>();
    private readonly HashSet<int> m_UsedAiChannels = new HashSet<int>();
    private readonly HashSet<int> m_UsedAoChannels = new HashSet<int>();

    /// <summary>
    /// The null checks run only after the base constructor has received the arguments. The compile
    /// flags start true so they stay true when no block reports a negative load memory.
    /// </summary>
    internal ResourcesCollection(
      ResourcesFactory resourcesFactory
    , string policy
    , Siemens.Automation.Basics.IWorkingContext workingContext
)
      : base(
          resourcesFactory
        , null
        , null
        , policy
        , workingContext
        , null
        , null
)
    {
      if (resourcesFactory == null)
      {
        throw new ArgumentNullException("resourcesFactory");
      }
      if (policy == null)
      {
        throw new ArgumentNullException("policy");
      }
      this.ResourcesFactory = resourcesFactory;
      AreAllOBsCompiled = true;
      AreAllFCsCompiled = true;
      AreAllFBsCompiled = true;
      AreAllDBsCompiled = true;
      AreAllUDTsCompiled = true;
      AreAllSmcDBsCompiled = true;
      IsCollectRetainMemoryOnly = false;
    }

    /// <summary>
    /// Only "All", "MemoryOnly" and "RetainMemoryOnly" fill the factory totals. The six category
    /// policies add per-block rows and set that category's structured flag. Any other policy does
    /// nothing.
    /// </summary>
    public override void ExecuteQuery()
    {
      switch (Policy)
      {
        case "All":
          // Reset comes first so that the factory totals of an earlier run are not added to again
          // by the collectors.
          ResourcesFactory.ResetAllValues();
          CollectAllValues();
          CreateMainRows();
          break;

        case "OB":
          IsOBStructured = CollectMemoryValues(ResourcesConstants.RowTypes.OB);
          break;

        case "FC":
          IsFCStructured = CollectMemoryValues(ResourcesConstants.RowTypes.FC);
          break;

        case "FB":
          IsFBStructured = CollectMemoryValues(ResourcesConstants.RowTypes.FB);
          break;

        case "DB":
          IsDBStructured = CollectMemoryValues(ResourcesConstants.RowTypes.DB);
          break;

        case "UDT":
          IsUDTStructured = CollectMemoryValues(ResourcesConstants.RowTypes.UDT);
          break;

        case "SMC":
          IsSMCStructured = CollectMemoryValues(ResourcesConstants.RowTypes.SMC);
          break;

        case "RetainMemoryOnly":
          IsCollectRetainMemoryOnly = true;
          // Switching to "All" before collecting makes the collectors sum into the totals and
          // stops CollectMemoryValues from adding per-block rows.
          Policy = "All";
          CollectRetainMemoryOnly();
          break;

        case "MemoryOnly":
          // Same switch as above: totals are summed, but no summary rows and no channel counts are
          // produced.
          Policy = "All";
          CollectMemoryOnly();
          break;

        default:
          break;
      }
    }

    /// <summary>
    /// Returns null for any index not below the child count, and so for every index on an empty
    /// collection.
    /// </summary>
    public override Siemens.Automation.DomainServices.IDomainGridObject this[int index]
    {
      get
      {
        if ((ChildrenCollection.Count > index) && (ChildrenCollection.Count > 0))
        {
          return ChildrenCollection[index];
        }

        return null;
      }
    }

    /// <summary>
    /// Adds the summary rows in a fixed order: percentage, empty, max, used, details. The category
    /// rows follow as OB, FC, FB, DB, SMC, UDT, Tags, which differs from the order in which the
    /// categories are collected.
    /// </summary>
    private void CreateMainRows()
    {
      Add(new ResourcesItemPercentageRow(ResourcesFactory));
      Add(new ResourcesItemEmptyRow());
      Add(new ResourcesItemMaxRow(ResourcesFactory));
      Add(new ResourcesItemUsedRow(ResourcesFactory));
      Add(new ResourcesItemDetailsRow());
      Add(new ResourcesItem(ResourcesConstants.RowTypes.OBRow, ResourcesFactory));
      Add(new ResourcesItem(ResourcesConstants.RowTypes.FCRow, ResourcesFactory));
      Add(new ResourcesItem(ResourcesConstants.RowTypes.FBRow, ResourcesFactory));
      Add(new ResourcesItem(ResourcesConstants.RowTypes.DBRow, ResourcesFactory));
      Add(new ResourcesItem(ResourcesConstants.RowTypes.SMCRow, ResourcesFactory));
      Add(new ResourcesItem(ResourcesConstants.RowTypes.UDTRow, ResourcesFactory));
      Add(new ResourcesItem(ResourcesConstants.RowTypes.TagsRow, ResourcesFactory));
    }

    /// <summary>
    /// Builds an object query rooted at the target program and processes each matching block. It
    /// returns true when the query yields at least one object. It returns false when the factory or
    /// the target program is null, and that result overwrites the caller's structured flag.
    /// </summary>
    private bool CollectMemoryValues(ResourcesConstants.RowTypes resType)
    {
      if (ResourcesFactory == null)
      {
        return false;
      }
      bool result = false;
      // GetQueryEnumerator takes an array of start objects. Its single element is bound to the
      // alias "ta" through the DERIVED clause on the target's own type.
      var coreObjects = new ICoreObject[]
        {
           ResourcesFactory.FrameInformation.TargetProgram
        };
      if (coreObjects[0] == null)
      {
        return false;
      }
      var typeInfo = coreObjects[0].GetObjectType();
      var query = new StringBuilder();
      query.Append("USING Siemens.Automation.ObjectFrame ");
      query.Append("USING Siemens.Automation.DomainModel ");
      query.Append("USING Siemens.Welrator.Lang.Model.Idents ");
      query.Append("USING Siemens.Welrator.Lang.Model.Blocks ");
      query.Append("SELECT block.OBJECTS ");
      query.AppendFormat("FROM OBJECTS (DERIVED({0})) ta, ", typeInfo.FullName);
      switch (resType)
      {
        case ResourcesConstants.RowTypes.OB:
        case ResourcesConstants.RowTypes.FB:
        case ResourcesConstants.RowTypes.FC:
          query.Append("ta->SWObjectsBelongingToMe<CodeBlockData> block ");
          // Formats the RowTypes value into the query, so the names OB, FB and FC must match the
          // BlockType enum names the query language resolves.
          query.AppendFormat("WHERE block.IGeneralBlockSourceData.BlockType = Enum(BlockType.{0}) ", resType);
          query.Append("ORDER BY block.IGeneralBlockSourceData.Number ASC ");
          break;

        case ResourcesConstants.RowTypes.UDT:
          // UDTs are taken unfiltered and unordered.
          query.Append("ta->SWObjectsBelongingToMe<UserTypeData> block ");
          break;

        case ResourcesConstants.RowTypes.DB:
          query.Append("ta->SWObjectsBelongingToMe<DataBlockData> block ");
          query.Append("WHERE block.IGeneralBlockSourceData.BlockType = Enum(BlockType.DB) ");
          // The DB and SMC queries split the data blocks by subtype prefix. A DB whose subtype
          // starts with 'DB.TO.SMC' or 'DB.TO.LMC' is counted as SMC and never as DB.
          query.Append("AND NOT STARTSWITH(block.ICoreAttributes.Subtype, 'DB.TO.SMC') ");
          query.Append("AND NOT STARTSWITH(block.ICoreAttributes.Subtype, 'DB.TO.LMC') ");
          query.Append("ORDER BY block.IGeneralBlockSourceData.Number ASC ");
          break;

        case ResourcesConstants.RowTypes.SMC:
          query.Append("ta->SWObjectsBelongingToMe<TechnologicalDataBlockData> block ");
          query.Append("WHERE block.IGeneralBlockSourceData.BlockType = Enum(BlockType.DB) ");
          query.Append("AND (STARTSWITH(block.ICoreAttributes.Subtype, 'DB.TO.SMC') ");
          query.Append("OR STARTSWITH(block.ICoreAttributes.Subtype, 'DB.TO.LMC')) ");
          query.Append("ORDER BY block.IGeneralBlockSourceData.Number ASC ");
          break;

        default:
          // Any other row type, Tags included, leaves the query text empty.
          query.Clear();
          break;
      }
      var expr = coreObjects[0].Context.CreateQuery(query.ToString());
      // The using block disposes the enumerator after all results, including its Count, have been
      // read.
      using (var enumer = coreObjects[0].Context.GetQueryEnumerator(expr, coreObjects))
      {
        foreach (ICoreObject elem in (IEnumerable)enumer)
        {
          // TRef objects are skipped for collection but still count toward enumer.Count.
          if (!elem.IsTRef)
          {
            var resItem = new ResourcesItem(resType, ResourcesFactory);
            resItem.CoreIecplObject = elem;
            //Collect LoadMemory
            if (!IsCollectRetainMemoryOnly)
            {
              // Load memory is read first. CollectLoadMemory fills item.LoadMemory through
              // CollectIecplObjectLoadMemory before testing it.
              CollectLoadMemory(resItem, resType);
              CollectWorkMemory(resItem, resType);
            }

            // Retentive memory is collected in both modes, because it is all the retain-only mode
            // needs.
            CollectRetentiveMemory(resItem, resType);

            if (!IsCollectRetainMemoryOnly)
            {
              CollectSmcWeight(resItem, resType);
              CollectSmcExtWeight(resItem, resType);
            }

            // Under "All" the blocks only feed the sums, and the grid later gets the summary rows
            // from CreateMainRows instead.
            if (Policy != "All")
            {
              Add(resItem);
            }
          }
        }
        if (enumer.Count > 0)
        {
          result = true;
        }
      }
      return result;
    }

    /// <summary>
    /// A negative load memory marks the category as not fully compiled. Only positive values are
    /// summed. Example: FBs of 100, -1 and 50 clear AreAllFBsCompiled and add 150 to
    /// UsedFBLoadMemory and to the factory's UsedLoadMemory.
    /// </summary>
    private void CollectLoadMemory(ResourcesItem item, ResourcesConstants.RowTypes resourceType)
    {
      item.CollectIecplObjectLoadMemory();

      // check compile state
      if (item.LoadMemory < 0)
      {
        switch (resourceType)
        {
          case ResourcesConstants.RowTypes.OB:
            AreAllOBsCompiled = false;
            break;

          case ResourcesConstants.RowTypes.FC:
            AreAllFCsCompiled = false;
            break;

          case ResourcesConstants.RowTypes.FB:
            AreAllFBsCompiled = false;
            break;

          case ResourcesConstants.RowTypes.DB:
            AreAllDBsCompiled = false;
            break;

          case ResourcesConstants.RowTypes.UDT:
            AreAllUDTsCompiled = false;
            break;

          case ResourcesConstants.RowTypes.SMC:
            AreAllSmcDBsCompiled = false;
            break;
        }
      }
      if (Policy == "All" && item.LoadMemory > 0)
      {
        ResourcesFactory.UsedLoadMemory += item.LoadMemory;
        switch (resourceType)
        {
          case ResourcesConstants.RowTypes.OB:
            UsedOBLoadMemory += item.LoadMemory;
            break;

          case ResourcesConstants.RowTypes.FC:
            UsedFCLoadMemory += item.LoadMemory;
            break;

          case ResourcesConstants.RowTypes.FB:
            UsedFBLoadMemory += item.LoadMemory;
            break;

          case ResourcesConstants.RowTypes.DB:
            UsedDBLoadMemory += item.LoadMemory;
            break;

          case ResourcesConstants.RowTypes.SMC:
            UsedSMCLoadMemory += item.LoadMemory;
            break;

          case ResourcesConstants.RowTypes.UDT:
            UsedUDTLoadMemory += item.LoadMemory;
            break;
        }
      }
    }

    /// <summary>
    /// With CanSeperateMemory set, DB and SMC blocks store their value in DataWorkMemory and add to
    /// the factory's UsedDataWorkMemory; every other case uses WorkMemory and UsedWorkMemory.
    /// Example: a DB of 200 adds 200 to UsedDataWorkMemory and to UsedDBWorkMemory. Non-positive
    /// values are still stored on the item but are never summed.
    /// </summary>
    private void CollectWorkMemory(ResourcesItem item, ResourcesConstants.RowTypes resourceType)
    {
      long workMemory = item.GetIecplObjectWorkMemory();
      bool storeInDataWorkMemory = ResourcesFactory.CanSeperateMemory && ((resourceType == ResourcesConstants.RowTypes.DB) || (resourceType == ResourcesConstants.RowTypes.SMC));
      if (storeInDataWorkMemory)
      {
        item.DataWorkMemory = workMemory;
      }
      else
      {
        item.WorkMemory = workMemory;
      }

      if (Policy == "All" && workMemory > 0)
      {
        if (storeInDataWorkMemory)
        {
          ResourcesFactory.UsedDataWorkMemory += workMemory;
        }
        else
        {
          ResourcesFactory.UsedWorkMemory += workMemory;
        }

        switch (resourceType)
        {
          case ResourcesConstants.RowTypes.OB:
            UsedOBWorkMemory += workMemory;
            break;

          case ResourcesConstants.RowTypes.FC:
            UsedFCWorkMemory += workMemory;
            break;

          case ResourcesConstants.RowTypes.FB:
            UsedFBWorkMemory += workMemory;
            break;

          case ResourcesConstants.RowTypes.DB:
            UsedDBWorkMemory += workMemory;
            break;

          case ResourcesConstants.RowTypes.SMC:
            UsedSMCWorkMemory += workMemory;
            break;

          case ResourcesConstants.RowTypes.UDT:
            UsedUDTWorkMemory += workMemory;
            break;
        }
      }
    }

    /// <summary>
    /// DB and SMC results both feed the factory's single UsedRetentiveMemory total, while this
    /// class keeps them apart. Other row types leave the item unchanged.
    /// </summary>
    private void CollectRetentiveMemory(ResourcesItem resItem, ResourcesConstants.RowTypes resType)
    {
      switch (resType)
      {
        case ResourcesConstants.RowTypes.DB:
          {
            long retentiveMemory = resItem.GetIecplObjectRetentiveMemory();
            resItem.DBRetentiveMemory = retentiveMemory;
            if (Policy == "All" && retentiveMemory > 0)
            {
              UsedDBRetainMemory += retentiveMemory;
              ResourcesFactory.UsedRetentiveMemory += retentiveMemory;
            }
          }
          break;
        case ResourcesConstants.RowTypes.SMC:
          {
            long retentiveMemory = resItem.GetIecplObjectRetentiveMemory();
            resItem.SMCRetentiveMemory = retentiveMemory;
            if (Policy == "All" && retentiveMemory > 0)
            {
              UsedSMCRetainMemory += retentiveMemory;
              ResourcesFactory.UsedRetentiveMemory += retentiveMemory;
            }
          }
          break;
      }
    }

    /// <summary>
    /// Only SMC blocks carry this weight. A missing property adapter skips the block. PropertyValue
    /// must be a boxed long for the unboxing cast to succeed. Every value read, zero or negative
    /// included, is added to the sums under "All".
    /// </summary>
    private void CollectSmcWeight(ResourcesItem resItem, ResourcesConstants.RowTypes resType)
    {
      if (resType != ResourcesConstants.RowTypes.SMC)
        return;

      var propertyAdapter = GetPropertyAdapterMotionResources(resItem.CoreIecplObject);
      if (propertyAdapter == null)
        return;

      long motionResourceValue = (long)propertyAdapter.PropertyValue;
      resItem.SmcWeight = motionResourceValue;
      if (Policy == "All")
      {
        UsedSmcWeight += motionResourceValue;
        ResourcesFactory.UsedSmcWeight += motionResourceValue;
      }
    }

    /// <summary>
    /// Same steps as CollectSmcWeight, but reads the extended motion resources property into
    /// SmcExtWeight and its sums.
    /// </summary>
    private void CollectSmcExtWeight(ResourcesItem resItem, ResourcesConstants.RowTypes resType)
    {
      if (resType != ResourcesConstants.RowTypes.SMC)
        return;

      var propertyAdapter = GetPropertyAdapterExtendedMotionResources(resItem.CoreIecplObject);
      if (propertyAdapter == null)
        return;

      long motionResourceValue = (long)propertyAdapter.PropertyValue;
      resItem.SmcExtWeight = motionResourceValue;
      if (Policy == "All")
      {
        UsedSmcExtWeight += motionResourceValue;
        ResourcesFactory.UsedSmcExtWeight += motionResourceValue;
      }
    }

    /// <summary>
    /// The order matters. CountUsedChannels counts only addresses already present in the configured
    /// sets that CollectConfiguratedHardwareChannels fills.
    /// </summary>
    private void CollectAllValues()
    {
      CollectMemoryOnly();
      CollectConfiguratedHardwareChannels(ResourcesFactory.FrameInformation.TargetProgram);
      CountUsedChannels(ResourcesFactory.FrameInformation.TargetProgram);
    }

    /// <summary>
    /// The six categories are queried in the fixed order OB, FC, FB, DB, UDT, SMC. The tag figures
    /// are then added to the factory once per call.
    /// </summary>
    private void CollectMemoryOnly()

    {
      IsOBStructured = CollectMemoryValues(ResourcesConstants.RowTypes.OB);
      IsFCStructured = CollectMemoryValues(ResourcesConstants.RowTypes.FC);
      IsFBStructured = CollectMemoryValues(ResourcesConstants.RowTypes.FB);
      IsDBStructured = CollectMemoryValues(ResourcesConstants.RowTypes.DB);
      IsUDTStructured = CollectMemoryValues(ResourcesConstants.RowTypes.UDT);
      IsSMCStructured = CollectMemoryValues(ResourcesConstants.RowTypes.SMC);

      // The tag load memory covers the LoadMemory and WorkLocalMemory tag types together and
      // replaces the previous UsedTagsLoadMemory value.
      UsedTagsLoadMemory = GetTagsLoadMemory(TagType.LoadMemory | TagType.WorkLocalMemory);
      ResourcesFactory.UsedLoadMemory += UsedTagsLoadMemory;
      UsedTagsRetainMemory = GetTagsRetainMemory(TagTypeRetain.CycleRetain | TagTypeRetain.RestartRetain | TagTypeRetain.ProgramRetain);
      ResourcesFactory.UsedRetentiveMemory += UsedTagsRetainMemory;
    }

    /// <summary>
    /// Only DB and SMC are queried, since CollectRetentiveMemory records retentive memory for no
    /// other block type. The tag retain figure is added on top.
    /// </summary>
    private void CollectRetainMemoryOnly()
    {
      IsDBStructured = CollectMemoryValues(ResourcesConstants.RowTypes.DB);
      IsSMCStructured = CollectMemoryValues(ResourcesConstants.RowTypes.SMC);

      UsedTagsRetainMemory = GetTagsRetainMemory(TagTypeRetain.CycleRetain | TagTypeRetain.RestartRetain | TagTypeRetain.ProgramRetain);
      ResourcesFactory.UsedRetentiveMemory += UsedTagsRetainMemory;
    }

    /// <summary>
    /// Returns 0 when the module is null, the facade is unavailable or no config object exists.
    /// Callers treat 0 as "no value". The access code object is passed in, but its outcome is not
    /// read.
    /// </summary>
    private int GetHWCNAttributeValue(ICoreObject module, string attributeName)
    {
      int attributeValue = 0;
      if (module != null && HwcnBasicFacade != null)
      {
        HHw.Basics.IConfigBase dualProxy = null;
        dualProxy = HwcnBasicFacade.GetConfigObject(module);
        if (dualProxy != null)
        {
          var code = new HHw.Basics.AttributeAccessCode();
          attributeValue = dualProxy.AttributeAccess.GetAnyAttribute<int>(attributeName, code);
        }
      }
      return attributeValue;
    }

    /// <summary>
    /// Reads the size of all tags of the given kinds in the target program from the tag memory
    /// service.
    /// </summary>
    private long GetTagsLoadMemory(TagType typeOfTag)
    {
      return TagMemorySize.GetTagLoadMemorySize(ResourcesFactory.FrameInformation.TargetProgram, typeOfTag);
    }

    private long GetTagsRetainMemory(TagTypeRetain typeOfTag)
    {
      return TagMemorySize.GetTagRetainMemorySize(ResourcesFactory.FrameInformation.TargetProgram, typeOfTag);
    }

    /// <summary>
    /// Reads the motion resources property through the block's property container. A null adapter
    /// makes the caller skip the block.
    /// </summary>
    private static Siemens.Automation.Basics.DataBinding.IPropertyAdapter GetPropertyAdapterMotionResources(ICoreObject dbCoreObject)
    {
      var container = (Siemens.Automation.Basics.DataBinding.IPropertyContainer)dbCoreObject.GetCoreService(typeof(Siemens.Automation.Basics.DataBinding.IPropertyContainer));
      var propertyAdapter = container["PlcLanguages.BlockLogic.Block.MotionResources"];
      return propertyAdapter;
    }

    private static Siemens.Automation.Basics.DataBinding.IPropertyAdapter GetPropertyAdapterExtendedMotionResources(ICoreObject dbCoreObject)
    {
      var container = (Siemens.Automation.Basics.DataBinding.IPropertyContainer)dbCoreObject.GetCoreService(typeof(Siemens.Automation.Basics.DataBinding.IPropertyContainer));
      var propertyAdapter = container["PlcLanguages.BlockLogic.Block.ExtendedMotionResources"];
      return propertyAdapter;
    }

    /// <summary>
    /// Rebuilds the configured channel sets from the hardware addressees of all IO under the target
    /// and publishes their counts to the factory. A null target returns early, leaving both the
    /// sets and the factory counts as they were.
    /// </summary>
    private void CollectConfiguratedHardwareChannels(ICoreObject target)
    {
      if (target == null)
      {
        return;
      }
      m_ConfiguredDiChannels.Clear();
      m_ConfiguredDoChannels.Clear();
      m_ConfiguredAiChannels.Clear();
      m_ConfiguredAoChannels.Clear();
      var addressNavigationService = GetAddressNavigationService();
      // Get all addressees of all IO
      var Addressees = addressNavigationService.GetAddressees(target, HC.AttributeValues.IoType.Io, null);

      // Fills the four configured sets. The counts below are taken only after every addressee has
      // been processed.
      HandleAddressees(target, Addressees);

      ResourcesFactory.ConfiguredDIs = m_ConfiguredDiChannels.Count;
      ResourcesFactory.ConfiguredDOs = m_ConfiguredDoChannels.Count;
      ResourcesFactory.ConfiguredAIs = m_ConfiguredAiChannels.Count;
      ResourcesFactory.ConfiguredAOs = m_ConfiguredAoChannels.Count;
    }

    /// <summary>
    /// Resolves each addressee id to its core object and keeps only addresses flagged IsRegistered.
    /// It walks those addresses by ascending StartAddress and sorts them into the four configured
    /// sets using the address's IoType and the module's SignalType. Addresses with any other IoType
    /// or signal area add nothing.
    /// </summary>
    private void HandleAddressees(ICoreObject target, IDictionary<Automation.ObjectFrame.ObjectId, IEnumerable<Siemens.Automation.Basics.DataBinding.IPropertyContainer>> Addressees)
    {
      foreach (var keyAddress in Addressees)
      {
        var coreObject = GetAddresseeById(target, keyAddress.Key);
        IEnumerable<Siemens.Automation.Basics.DataBinding.IPropertyContainer> addresses =
          from addr
            in keyAddress.Value
          where (bool)addr["IsRegistered"].PropertyValue == true
          select addr;

        // Collect address propertyContainies of current (sorted) keyAddress from Addressees
        // Sort addresses by start address!
        foreach (var addr in from addr in addresses orderby (int)addr["StartAddress"].PropertyValue select addr)
        {
          // A missing TOtype attribute reads as 0, so such addressees pass the check below and are
          // classified as modules.
          int TOType = GetHWCNAttributeValue(coreObject, "TOtype");
          // check target object type
          if (TOType <= 0)
          {
            // handle module (not hw subsystem)
            var ioType = (HC.AttributeValues.IoType)addr["IoType"].PropertyValue;
            // The signal type comes from the module, while the direction comes from each address,
            // so one module can feed both the input and the output sets.
            var signalArea = (HC.AttributeValues.SignalArea)GetHWCNAttributeValue(coreObject, "SignalType");

            if (ioType == HC.AttributeValues.IoType.Input)
            {
              if (signalArea == HC.AttributeValues.SignalArea.Digital)
              {
                CollectDigitalIOChannels(addr, m_ConfiguredDiChannels);
              }
              else if (signalArea == HC.AttributeValues.SignalArea.Analogic)
              {
                CollectAnalogIOChannels(addr, m_ConfiguredAiChannels);
              }
            }
            else if (ioType == HC.AttributeValues.IoType.Output)
            {
              if (signalArea == HC.AttributeValues.SignalArea.Digital)
              {
                CollectDigitalIOChannels(addr, m_ConfiguredDoChannels);
              }
              else if (signalArea == HC.AttributeValues.SignalArea.Analogic)
              {
                CollectAnalogIOChannels(addr, m_ConfiguredAoChannels);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns null when the address service provider cannot be loaded or is not of the expected
    /// type.
    /// </summary>
    private HA.IAddressNavigationService GetAddressNavigationService()
    {
      var addressService = WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses.AddressServiceProvider")
        as HA.IAddressServiceProvider;
      if (addressService == null)
      {
        return null;
      }
      return addressService.GetNavigationService();
    }

    /// <summary>
    /// Resolves the id in the object context of the given controller, which here is the target
    /// program.
    /// </summary>
    private ICoreObject GetAddresseeById(ICoreObject addressRangeController, ObjectId id)
    {
      var core = addressRangeController.Context.LookupInstance(id);
      return core;
    }

    /// <summary>
    /// Adds one entry per bit from BitOffset up to BitOffset + Length - 1. Example: input,
    /// StartAddress 4, BitOffset 0, Length 8 gives bits 4.0 to 4.7, eight entries. The caller
    /// passes only addresses whose IoType is Input or Output, so this encoding matches the one
    /// SetUsedDIChannel and SetUsedDOChannel build.
    /// </summary>
    private void CollectDigitalIOChannels(Siemens.Automation.Basics.DataBinding.IPropertyContainer addressPropertyContainer, HashSet<int> digitalIOChannelCache)
    {
      int bitOffset = (int)addressPropertyContainer["BitOffset"].PropertyValue;
      int length = (int)addressPropertyContainer["Length"].PropertyValue;
      int ioType = (int)addressPropertyContainer["IoType"].PropertyValue;
      int startAddr = (int)addressPropertyContainer["StartAddress"].PropertyValue;
      int upperBound = bitOffset + length;
      for (int CH = bitOffset; CH < upperBound; CH++)
      {
        var iOAddress = IOAddress.Create(ioType, startAddr, CH);
        if (!digitalIOChannelCache.Contains(iOAddress))
        {
          digitalIOChannelCache.Add(iOAddress);
        }
      }
    }

    /// <summary>
    /// Length is in bits. Length / 8 gives a byte count, and one channel start is recorded every
    /// two bytes. Example: StartAddress 64, Length 64 gives 8 bytes and entries 64, 66, 68, 70. A
    /// Length of 8 still records 64, and a Length below 8 records nothing.
    /// </summary>
    private static void CollectAnalogIOChannels(Siemens.Automation.Basics.DataBinding.IPropertyContainer addressPropertyContainer, HashSet<int> analogIOAddressCache)
    {
      int length = (int)addressPropertyContainer["Length"].PropertyValue;
      int startAddr = (int)addressPropertyContainer["StartAddress"].PropertyValue;
      int noOfChannels = (length / 8);
      for (int CH = 0; CH < noOfChannels; CH = CH + 2)
      {
        analogIOAddressCache.Add(startAddr + CH);
      }
    }

    /// <summary>
    /// Counts used channels from tags addressed to inputs or outputs. Each tag is tried as digital
    /// first and, if no configured bit matches, as analog over bitSize/8 bytes.
    /// </summary>
    private void CountUsedChannels(ICoreObject target)
    {
      // A null target leaves the used sets and the factory's used counts unchanged.
      if (target == null)
      {
        return;
      }

      m_UsedDiChannels.Clear();
      m_UsedDoChannels.Clear();
      m_UsedAiChannels.Clear();
      m_UsedAoChannels.Clear();
      IEnumerable tags;
      bool queryTags = ResourcesFactory.FrameInformation.IdentQueryService.TryGetUsedTagsOfTypeInputOutputAndPointer(out tags);
      // When the tag query fails, the sets have already been cleared, but the factory's used
      // counts keep their earlier values.
      if (queryTags == false) { return; }

      foreach (ICoreObject tag in tags)
      {
        if (tag.IsTRef == false)
        {
          // Tags without an address attribute set cannot be mapped to a channel and are ignored.
          var tagAddressInfo = tag.TryGetAttributeSet<ITagAddress>();
          if (tagAddressInfo != null)
          {
            // Part7 and Part8 give the byte and bit of the tag address, Part4 its address range,
            // and Part6 its operand width for GetBitSize.
            int targetByteNr = tagAddressInfo.Part7;
            int targetBitNr = tagAddressInfo.Part8;
            int bitSize;
            bitSize = GetBitSize(tagAddressInfo, tag);
            // Only input and output ranges, direct or periphery, are counted. All other ranges are
            // ignored.
            switch ((WelratorAddressRange)tagAddressInfo.Part4)
            {
              case WelratorAddressRange.Input:
              case WelratorAddressRange.InputPeriphery:
                //if tag (DI) is mapped to D area, check if it belongs to IO...; we get byte nr and byte size, resp. bit nr and bitsize information
                if (CountUsedDIChannels(targetByteNr, targetBitNr, bitSize) == false)//...no match; o.k., then tag may be mapped to AD!? 
                {
                  // Example: a 16-bit tag at input byte 64 that matches no digital bit checks
                  // bytes 64 and 65 against the analog channels.
                  CountUsedAIChannels(targetByteNr, bitSize / 8);
                }
                break;

              case WelratorAddressRange.Output:
              case WelratorAddressRange.OutputPeriphery:
                //if tag (DO) is mapped to D area, check if it belongs to IO...; we get byte nr and byte size, resp. bit nr and bitsize information
                if (CountUsedDOChannels(targetByteNr, targetBitNr, bitSize) == false)//...no match; o.k., then tag may be mapped to AD!? 
                {
                  CountUsedAOChannels(targetByteNr, bitSize / 8);
                }
                break;
            }
          }
        }
      }

      ResourcesFactory.UsedDIs = m_UsedDiChannels.Count;
      ResourcesFactory.UsedDOs = m_UsedDoChannels.Count;
      ResourcesFactory.UsedAIs = m_UsedAiChannels.Count;
      ResourcesFactory.UsedAOs = m_UsedAoChannels.Count;
    }

    /// <summary>
    /// A BIT width is refined further. LWord-typed tags use the LBIT size, and struct tags whose
    /// CTS type is named "Block_UDT" (any case) use the struct's bit length. Every other BIT tag
    /// counts as 1. Other widths map directly through XRefUtilities.GetBitSize.
    /// </summary>
    private static int GetBitSize(ITagAddress tagAddressInfo, ICoreObject tag)
    {
      var operandWidth = (OperandWidth)(tagAddressInfo.Part6);
      if (operandWidth == OperandWidth.BIT)
      {
        if (XRefUtilities.IsLWordType(tag))
        {
          return XRefUtilities.GetBitSize(OperandWidth.LBIT);
        }
        var structureTag = tag.GetService<IStructureRoot>();
        if (structureTag != null && structureTag.DataType != null && structureTag.DataType.IsStruct && structureTag.DataType.HasCtsDataType && structureTag.DataType.CtsDataType.Name.Equals("Block_UDT", StringComparison.InvariantCultureIgnoreCase))
        {
          return structureTag.DataType.BitLength;
        }
        return 1;
      }
      else
      {
        return XRefUtilities.GetBitSize(operandWidth);
      }
    }

    /// <summary>
    /// A single-bit tag checks its own bit. Wider tags check bit numbers 0 to bitSize - 1 of
    /// targetByteNr and ignore targetBitNr. Example: an 8-bit tag at byte 4 checks 4.0 to 4.7.
    /// Returns true if any checked bit is configured.
    /// </summary>
    private bool CountUsedDIChannels(int targetByteNr, int targetBitNr, int bitSize)
    {
      bool channelFound = false;
      if (bitSize == 1)
      {
        channelFound = SetUsedDIChannel(targetByteNr, targetBitNr);
      }
      else
      {
        for (int ix = 0; ix < bitSize; ix++)
        {
          // The compound OR keeps looping after the first match, so every configured bit of the
          // tag is marked as used.
          channelFound |= SetUsedDIChannel(targetByteNr, ix);
        }
      }
      return channelFound;
    }

    /// <summary>
    /// Returns true when the bit is configured, also when it was counted already; the set counts
    /// each channel once.
    /// </summary>
    private bool SetUsedDIChannel(int targetByteNr, int targetBitNr)
    {
      // Must encode the address exactly as CollectDigitalIOChannels did for Input, or no
      // configured channel will match.
      int channelAddress = IOAddress.Create((int)HC.AttributeValues.IoType.Input, targetByteNr, targetBitNr);
      if (m_ConfiguredDiChannels.Contains(channelAddress))
      {
        // Add unique channel address value to cache to not double count DIs
        m_UsedDiChannels.Add(channelAddress);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Mirror of CountUsedDIChannels for outputs, checked against the configured DO set.
    /// </summary>
    private bool CountUsedDOChannels(int targetByteNr, int targetBitNr, int bitSize)
    {
      bool channelFound = false;
      if (bitSize == 1)
      {
        channelFound = SetUsedDOChannel(targetByteNr, targetBitNr);
      }
      else
      {
        for (int ix = 0; ix < bitSize; ix++)
        {
          channelFound |= SetUsedDOChannel(targetByteNr, ix);
        }
      }
      return channelFound;
    }

    private bool SetUsedDOChannel(int targetByteNr, int targetBitNr)
    {
      // Must encode the address exactly as CollectDigitalIOChannels did for Output.
      int channelAddress = IOAddress.Create((int)HC.AttributeValues.IoType.Output, targetByteNr, targetBitNr);
      if (m_ConfiguredDoChannels.Contains(channelAddress))
      {
        // Add unique channel address value to cache to not double count DOs
        m_UsedDoChannels.Add(channelAddress);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Each byte the tag spans is mapped to its channel, and the results are ignored. Example: a
    /// 16-bit tag at byte 64 with a configured channel 64 maps both bytes 64 and 65 to channel 64,
    /// so the set counts one AI.
    /// </summary>
    private void CountUsedAIChannels(int targetByteNr, int byteSize)
    {
      for (int ix = 0; ix < byteSize; ix++)
      {
        SetUsedAIChannel(targetByteNr + ix);
      }
    }

    private bool SetUsedAIChannel(int targetByteNr)
    {
      // A negative result means the byte belongs to no configured analog channel.
      int analogAddress = GetChannelAnalogAddress(targetByteNr, m_ConfiguredAiChannels);
      if (analogAddress >= 0)
      {
        // Add unique channel address value to cache to not double count AIs
        m_UsedAiChannels.Add(analogAddress);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Mirror of CountUsedAIChannels for outputs, checked against the configured AO set.
    /// </summary>
    private void CountUsedAOChannels(int targetByteNr, int byteSize)
    {
      for (int ix = 0; ix < byteSize; ix++)
      {
        SetUsedAOChannel(targetByteNr + ix);
      }
    }

    private bool SetUsedAOChannel(int targetByteNr)
    {
      int analogAddress = GetChannelAnalogAddress(targetByteNr, m_ConfiguredAoChannels);
      if (analogAddress >= 0)
      {
        // Add unique channel address value to cache to not double count AOs
        m_UsedAoChannels.Add(analogAddress);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Configured analog entries are the start bytes of two-byte channels. A byte therefore belongs
    /// to the channel starting at it or at the byte before it. Example: with {64, 66}, byte 65 maps
    /// to 64, byte 67 to 66, and byte 63 returns -1.
    /// </summary>
    private int GetChannelAnalogAddress(int byteNumber, HashSet<int> configAnalogChannels)
    {
      int result = -1;
      if (configAnalogChannels.Contains(byteNumber))
      {
        result = byteNumber;
      }
      else if (configAnalogChannels.Contains(byteNumber - 1))
      {
        result = byteNumber - 1;
      }
      return result;
    }
  }
}
