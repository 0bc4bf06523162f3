/*
 * Exposes auto-completion settings as typed properties over a NameObjectCollection held by the
 * SolutionProviderContext base. Every property reads and writes through one key of the nested
 * Attributes class, so code sharing the same storage sees the same values. The static factories
 * prepare such storage. Create fills working context, controller target and reference block and
 * wraps the result. The two CreateStorage overloads return bare storage for the public constructor
 * to wrap later. List-valued properties are created on first read, and their setters refill the
 * existing list instead of replacing it.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Services.AutoCompletion;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
  internal class AutoCompletionOptions : SolutionProviderContext, IAutoCompletionOptions, IAutoCompletionAdditionalOptions
  {
    #region Properties

    /// <summary>
    /// Only Create fills this key; neither CreateStorage overload sets it, so options built from
    /// their storage get a working context only through this setter.
    /// </summary>
    public IWorkingContext WorkingContext
    {
      get
      {
        return GetAttributeValue(Attributes.WorkingContext);
      }
      set
      {
        SetAttributeValue(Attributes.WorkingContext, value);
      }
    }

    public ICoreObject ControllerTarget
    {
      get
      {
        return GetAttributeValue(Attributes.ControllerTarget);
      }
      set
      {
        SetAttributeValue(Attributes.ControllerTarget, value);
      }
    }

    public IIECPLObject ReferenceBlock
    {
      get
      {
        return GetAttributeValue(Attributes.ReferenceBlock);
      }
      set
      {
        SetAttributeValue(Attributes.ReferenceBlock, value);
      }
    }

    public AutoCompletionServiceProvider ServiceProvider
    {
      get
      {
        return GetAttributeValue(Attributes.ServiceProvider);
      }
      set
      {
        SetAttributeValue(Attributes.ServiceProvider, value);
      }
    }

    public IAutoCompletionFilterFactory FilterFactory
    {
      get
      {
        return GetAttributeValue(Attributes.FilterFactory);
      }
      set
      {
        SetAttributeValue(Attributes.FilterFactory, value);
      }
    }

    public IFilterBehaviourProvider BehaviourProvider
    {
      get
      {
        return GetAttributeValue(Attributes.BehaviourProvider);
      }
      set
      {
        SetAttributeValue(Attributes.BehaviourProvider, value);
      }
    }

    public SearchKind Scope
    {
      get
      {
        return GetAttributeValue(Attributes.Scope);
      }
      set
      {
        SetAttributeValue(Attributes.Scope, value);
      }
    }

    /// <summary>
    /// There is no setter: the collection is made on first read when storage lacks it, or comes
    /// preset from the pinTypes argument of the large CreateStorage, and callers change the allowed
    /// types by editing the returned collection.
    /// </summary>
    public IPinTypeCollection AllowedTypes
    {
      get
      {
        return GetOrCreateAttributeValue(Attributes.AllowedTypes, () => new PinTypeCollection());
      }
    }

    public ISplSwType PreferredType
    {
      get
      {
        return GetAttributeValue(Attributes.PreferredType);
      }
      set
      {
        SetAttributeValue(Attributes.PreferredType, value);
      }
    }

    /// <summary>
    /// Backing accessor shared by the Keywords getter and setter, so both work on the one list kept
    /// under the Keywords key, created empty when first needed.
    /// </summary>
    private IList<IIntellisenseKeyword> KeywordsList
    {
      get
      {
        return GetOrCreateAttributeValue(Attributes.Keywords, () => new PEList<IIntellisenseKeyword>());
      }
    }

    public IList<IIntellisenseKeyword> Keywords
    {
      get
      {
        return KeywordsList;
      }
      set
      {
        var keywords = KeywordsList;
        // The identity check matters because Clear would otherwise empty the caller's list before
        // it is copied back, leaving no keywords; for example, Keywords = Keywords returns here
        // with the list untouched.
        if (ReferenceEquals(value, keywords))
        {
          return;
        }
        // Refilling in place keeps a list reference obtained earlier from the getter up to date,
        // and assigning null simply leaves the list empty.
        keywords.Clear();
        if (value != null)
        {
          keywords.AddRange(value);
        }
      }
    }

    /// <summary>
    /// Backing accessor for CustomSolutions, following the same lazy-create pattern under the
    /// CustomSolutions key.
    /// </summary>
    private IList<IAutoCompletionCustomSolution> CustomSolutionsList
    {
      get
      {
        return GetOrCreateAttributeValue(Attributes.CustomSolutions, () => new PEList<IAutoCompletionCustomSolution>());
      }
    }

    public IList<IAutoCompletionCustomSolution> CustomSolutions
    {
      get
      {
        return CustomSolutionsList;
      }
      set
      {
        var customSolutionList = CustomSolutionsList;
        // As with Keywords, assigning the stored list to itself must return before Clear, or the
        // solutions would be wiped.
        if (ReferenceEquals(value, customSolutionList))
        {
          return;
        }
        customSolutionList.Clear();
        if (value != null)
        {
          customSolutionList.AddRange(value);
        }
      }
    }

    /// <summary>
    /// Filled by the large CreateStorage from its instructionService argument, or by this setter.
    /// </summary>
    public IInstructionService InstructionService
    {
      get
      {
        return GetAttributeValue(Attributes.InstructionService);
      }
      set
      {
        SetAttributeValue(Attributes.InstructionService, value);
      }
    }

    /// <summary>
    /// Set by either CreateStorage overload; the small one stores nothing but this flag and
    /// ShowAdditionalArrayEntry.
    /// </summary>
    public bool OmitStructure
    {
      get
      {
        return GetAttributeValue(Attributes.OmitStructure);
      }
      set
      {
        SetAttributeValue(Attributes.OmitStructure, value);
      }
    }

    public bool ShowAdditionalArrayEntry
    {
      get
      {
        return GetAttributeValue(Attributes.ShowAdditionalArrayEntry);
      }
      set
      {
        SetAttributeValue(Attributes.ShowAdditionalArrayEntry, value);
      }
    }

    /// <summary>
    /// No factory here writes LocalSection, so it holds a value only after this setter runs.
    /// </summary>
    public Siemens.Welrator.PlcLanguages.Services.AutoCompletion.InterfaceSection LocalSection
    {
      get
      {
        return GetAttributeValue(Attributes.LocalSection);
      }
      set
      {
        SetAttributeValue(Attributes.LocalSection, value);
      }
    }

    /// <summary>
    /// The property name differs from its key: it reads the NamespaceProvider key, which the large
    /// CreateStorage fills from its namespaceProvider argument.
    /// </summary>
    public INamespaceProvider ReferenceNamespace
    {
      get
      {
        return GetAttributeValue(Attributes.NamespaceProvider);
      }
      set
      {
        SetAttributeValue(Attributes.NamespaceProvider, value);
      }
    }

    /// <summary>
    /// Internal, so only code in this assembly can set it, and no factory here fills this key.
    /// </summary>
    internal IResourceIdHelperFactory ResourceIdHelperFactory
    {
      get
      {
        return GetAttributeValue(Attributes.ResourceIdHelperFactory);
      }
      set
      {
        SetAttributeValue(Attributes.ResourceIdHelperFactory, value);
      }
    }

    #endregion

    #region Factory methods

    /// <summary>
    /// Each SetValue returns the collection it was called on, so the chain puts all three values
    /// into one new storage that the new options instance then wraps. The remaining settings stay
    /// unset, apart from the list properties, which appear on first read.
    /// </summary>
    public static AutoCompletionOptions Create(IWorkingContext workingContext, ICoreObject controllerTarget, IIECPLObject referenceBlock)
    {
      var storage = new NameObjectCollection(3).SetValue(Attributes.WorkingContext, workingContext)
                                                .SetValue(Attributes.ControllerTarget, controllerTarget)
                                                .SetValue(Attributes.ReferenceBlock, referenceBlock);
      return new AutoCompletionOptions(storage);
    }

    #endregion

    #region ctor

    /// <summary>
    /// Hands the storage to the base context, so all properties of this instance read and write
    /// that collection. The storage may come from either CreateStorage overload or from elsewhere.
    /// </summary>
    public AutoCompletionOptions(NameObjectCollection storage)
      : base(storage)
    {
    }
    #endregion

    /// <summary>
    /// Builds storage holding only the two display flags, for callers that need nothing else. Pass
    /// it to the constructor for typed access.
    /// </summary>
    public static NameObjectCollection CreateStorage(bool omitStructure, bool showAdditionalArrayEntry)
    {
      var storage = new NameObjectCollection(2)
        .SetValue(Attributes.OmitStructure, omitStructure)
        .SetValue(Attributes.ShowAdditionalArrayEntry, showAdditionalArrayEntry);
      return storage;
    }

    /// <summary>
    /// Starts from the base storage for the given list mode, then fills every key of Attributes
    /// except WorkingContext, LocalSection and ResourceIdHelperFactory. The list parameters are
    /// typed PEList because the Keywords and CustomSolutions keys are declared with that type.
    /// </summary>
    public static NameObjectCollection CreateStorage(AutoCompletionServiceProvider serviceProvider, IAutoCompletionFilterFactory autoCompletionFilterFactory,
                                                     IFilterBehaviourProvider filterBehaviourProvider, ICoreObject controllerTarget, IBlock referenceBlock,
                                                     IPinTypeCollection pinTypes, ISplSwType preferredType, SearchKind kindOfSearch,
                                                     AutoCompletionListMode mode, PEList<IIntellisenseKeyword> keywords, PEList<IAutoCompletionCustomSolution> customSolutions,
                                                     IInstructionService instructionService, bool omitStructure, bool showAdditionalArrayEntry, INamespaceProvider namespaceProvider)
    {
      var storage = SolutionProviderContext.Create(mode)
                                             .SetValue(Attributes.ServiceProvider, serviceProvider)
                                             .SetValue(Attributes.FilterFactory, autoCompletionFilterFactory)
                                             .SetValue(Attributes.BehaviourProvider, filterBehaviourProvider)
                                             .SetValue(Attributes.ControllerTarget, controllerTarget)
                                             .SetValue(Attributes.ReferenceBlock, (IIECPLObject)referenceBlock)
                                             .SetValue(Attributes.AllowedTypes, pinTypes)
                                             .SetValue(Attributes.PreferredType, preferredType)
                                             .SetValue(Attributes.Scope, kindOfSearch)
                                             .SetValue(Attributes.Keywords, keywords)
                                             .SetValue(Attributes.CustomSolutions, customSolutions)
                                             .SetValue(Attributes.InstructionService, instructionService)
                                             .SetValue(Attributes.OmitStructure, omitStructure)
                                             .SetValue(Attributes.ShowAdditionalArrayEntry, showAdditionalArrayEntry)
                                             .SetValue(Attributes.NamespaceProvider, namespaceProvider);
      return storage;
    }

    /// <summary>
    /// Storage keys. Each pairs a string name with the value type that its property reads and
    /// writes, which keeps the Get and Set calls typed.
    /// </summary>
    private static class Attributes
    {
      public static readonly NameObjectCollectionAttribute<IWorkingContext> WorkingContext = new NameObjectCollectionAttribute<IWorkingContext>("WorkingContext");
      public static readonly NameObjectCollectionAttribute<ICoreObject> ControllerTarget = new NameObjectCollectionAttribute<ICoreObject>("ControllerTarget");
      public static readonly NameObjectCollectionAttribute<IIECPLObject> ReferenceBlock = new NameObjectCollectionAttribute<IIECPLObject>("ReferenceBlock");
      public static readonly NameObjectCollectionAttribute<AutoCompletionServiceProvider> ServiceProvider = new NameObjectCollectionAttribute<AutoCompletionServiceProvider>("ServiceProvider");
      public static readonly NameObjectCollectionAttribute<IAutoCompletionFilterFactory> FilterFactory = new NameObjectCollectionAttribute<IAutoCompletionFilterFactory>("FilterFactory");
      public static readonly NameObjectCollectionAttribute<IFilterBehaviourProvider> BehaviourProvider = new NameObjectCollectionAttribute<IFilterBehaviourProvider>("BehaviourProvider");
      public static readonly NameObjectCollectionAttribute<SearchKind> Scope = new NameObjectCollectionAttribute<SearchKind>("Scope");
      public static readonly NameObjectCollectionAttribute<IPinTypeCollection> AllowedTypes = new NameObjectCollectionAttribute<IPinTypeCollection>("AllowedTypes");
      public static readonly NameObjectCollectionAttribute<ISplSwType> PreferredType = new NameObjectCollectionAttribute<ISplSwType>("PreferredType");
      public static readonly NameObjectCollectionAttribute<PEList<IIntellisenseKeyword>> Keywords = new NameObjectCollectionAttribute<PEList<IIntellisenseKeyword>>("Keywords");
      public static readonly NameObjectCollectionAttribute<PEList<IAutoCompletionCustomSolution>> CustomSolutions = new NameObjectCollectionAttribute<PEList<IAutoCompletionCustomSolution>>("CustomSolutions");
      public static readonly NameObjectCollectionAttribute<IInstructionService> InstructionService = new NameObjectCollectionAttribute<IInstructionService>("InstructionService");
      public static readonly NameObjectCollectionAttribute<bool> OmitStructure = new NameObjectCollectionAttribute<bool>("OmitStructure");
      public static readonly NameObjectCollectionAttribute<bool> ShowAdditionalArrayEntry = new NameObjectCollectionAttribute<bool>("ShowAdditionalArrayEntry");
      public static readonly NameObjectCollectionAttribute<Siemens.Welrator.PlcLanguages.Services.AutoCompletion.InterfaceSection> LocalSection = new NameObjectCollectionAttribute<Siemens.Welrator.PlcLanguages.Services.AutoCompletion.InterfaceSection>("LocalSection");
      public static readonly NameObjectCollectionAttribute<INamespaceProvider> NamespaceProvider = new NameObjectCollectionAttribute<INamespaceProvider>("NamespaceProvider");
      public static readonly NameObjectCollectionAttribute<IResourceIdHelperFactory> ResourceIdHelperFactory = new NameObjectCollectionAttribute<IResourceIdHelperFactory>("ResourceIdHelperFactory");
    }
  }
}
