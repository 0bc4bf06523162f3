/*
 * Auto-completion solution provider that keeps its settings in an AutoCompletionOptions object and
 * implements two search modes on top of SolutionProviderBase. Setting the working context replaces
 * the service provider and frees cached results. Setting a non-null controller target requires a
 * working context and builds the filter factory and behaviour provider from services loaded
 * through it. SearchMatchingOnly searches on every call, while SearchFullList searches again only
 * when the path prefix of the input changes and otherwise just moves Index to the first matching
 * entry of the current list. m_LastPath carries that prefix between calls and is cleared by
 * FreeResources and by matching-only searches.
 */
using System.Collections.Generic;
using System.Text;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.Matcher;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Parser;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
  /// <summary>Provides the contributors and options for Language auto-completion.</summary>
  internal class LanguageSolutionProvider : SolutionProviderBase, IBlockEditorSolutionProvider
  {
    public static readonly string BlockInterfaceResourceAssembly = "Siemens.Welrator.Lang.BlockInterface" + ".dll";
    /// <summary>
    /// Default search scope applied by the constructor.
    /// </summary>
    private const SearchKind c_DefaultKindOfSearch = (SearchKind)223;
    private readonly AutoCompletionOptions m_Options;
    /// <summary>
    /// Prefix built by the last full-list search; null makes the next full-list search run the
    /// search.
    /// </summary>
    private string m_LastPath;

    public bool OmitStructure
    {
      get 
      {
        return m_Options.OmitStructure;
      }
      set 
      {
        m_Options.OmitStructure = value;
      }
    }

    public bool ShowAdditionalArrayEntry
    {
      get 
      {
        return m_Options.ShowAdditionalArrayEntry;
      }
      set 
      {
        m_Options.ShowAdditionalArrayEntry = value;
      }
    }

    public IWorkingContext WorkingContext
    {
      get
      {
        return m_Options.WorkingContext;
      }
      set
      {
        m_Options.WorkingContext = value;
        // A null context leaves the previous service provider in place, but cached results are
        // freed in either case.
        if (value != null)
        {
          m_Options.ServiceProvider = new AutoCompletionServiceProvider(value);
        }

        FreeResources();
      }
    }

    /// <summary>Gets/Sets the kind of search which is done in the block.</summary>
    public SearchKind KindOfSearch
    {
      get
      {
        return m_Options.Scope;
      }
      set
      {
        m_Options.Scope = value;
      }
    }

    public INamespaceProvider NamespaceProvider
    {
      get
      {
        return m_Options.ReferenceNamespace;
      }
      set
      {
        m_Options.ReferenceNamespace = value;
      }
    }

    public IPinTypeCollection PinTypes
    {
      get 
      {
        return m_Options.AllowedTypes;
      }
    }

    public ISplSwType PreferredType
    {
      get 
      {
        return m_Options.PreferredType;
      }
      set 
      {
        m_Options.PreferredType = value;
      }
    }

    public IIECPLObject ReferenceBlock
    {
      get 
      {
        return m_Options.ReferenceBlock;
      }
      set 
      {
        m_Options.ReferenceBlock = value;
        // The filters are rebuilt through ControllerTarget only when the target changes and a
        // working context exists; otherwise the target is just stored, and filters built for an
        // earlier target stay in place.
        ICoreObject target = value != null ? value.ControllerTarget : null;
        if (target != m_Options.ControllerTarget && WorkingContext != null)
        {
          ControllerTarget = target;
        }
        else
        {
          m_Options.ControllerTarget = target;
        }
      }
    }

    public ICoreObject ControllerTarget
    {
      get
      {
        return m_Options.ControllerTarget; 
      }
      set
      {
        m_Options.ControllerTarget = value;
        // A null target only clears the option; the existing filter factory and behaviour provider
        // remain.
        if (value != null)
        {
          if (WorkingContext == null)
          {
            throw new InvalidOperationException("Set WorkingContext first!");
          }

          // Both services come from the context's DLC manager, and the block finder, filter
          // factory and behaviour provider are all built for this one target.
          var blockService = WorkingContext.DlcManager.LoadByDlcId<IBlockService>(DlcIds.Iecpl.BlockLogic.BlockService);
          var dtService = WorkingContext.DlcManager.LoadByDlcId<IElementaryDataTypeService>(DlcIds.Platform.DomainServices.ElementaryDataTypeService);
          var blockFinder = new BlockFinder(blockService, value);
          var autoCompletionFilterFactory = new AutoCompletionFilterFactory(value, blockFinder, dtService);
          m_Options.FilterFactory = autoCompletionFilterFactory;
          var behaviourProvider = new FilterBehaviourProvider(autoCompletionFilterFactory, blockFinder);
          m_Options.BehaviourProvider = behaviourProvider;
        }
      }
    }

    public IList<IIntellisenseKeyword> Keywords
    {
      get 
      {
        return m_Options.Keywords;
      }
      set 
      {
        m_Options.Keywords = value;
      }
    }

    public IList<IAutoCompletionCustomSolution> CustomSolutions
    {
      get 
      {
        return m_Options.CustomSolutions;
      }
      set 
      {
        m_Options.CustomSolutions = value;
      }
    }

    public IInstructionService InstructionService
    {
      get 
      {
        return m_Options.InstructionService;
      }
      set
      {
        m_Options.InstructionService = value;
      }
    }

    public event EventHandler ButtonPressed;

    public LanguageSolutionProvider(ContributorGroup contributors, NameObjectCollection options, AutoCompletionDisplayInfo displayInfo)
      : base(contributors, options, displayInfo)
    {
      // Built from the same storage object that the base constructor receives; it must exist
      // before KindOfSearch is set on the next line, because that setter writes into it.
      this.m_Options = new AutoCompletionOptions(options);
      this.KindOfSearch = c_DefaultKindOfSearch;
    }

    public override bool CanContainIntermediateSolution
    {
      get
      {
        return true;
      }
    }
    /// <summary>
    /// Handles the buttonpressed event
    /// </summary>
    protected override void OnButtonPressed(object sender, EventArgs e)
    {
      if (ButtonPressed != null)
      {
        ButtonPressed(sender, e);
      }
    }

    protected override void SearchMatchingOnly(NameObjectCollection context, string text)
    {
      // On a hit the first entry is selected and SolutionsAvailable is raised; on a miss Index
      // becomes -1 and only IndexChanged is raised.
      bool searchResult = InvokeSearch(context, text);
      
      if (searchResult)
      {
        Index = 0;
        OnSolutionsAvailable(EventArgs.Empty);
      }
      else
      {
        Index = -1;
        OnIndexChanged(EventArgs.Empty);
      }

      // Cleared so that a following full-list search cannot skip its search on a stale prefix.
      m_LastPath = null;
    }

    protected override void SearchFullList(NameObjectCollection context, string text)
    {
      AutoCompletionInput input = AutoCompletionInput.Parse(text);
      SymbolicInfo symbolic = input.Symbolic;
      StringBuilder builder = new StringBuilder();
      // The prefix is "#" for local scope, "%" for absolute scope and empty otherwise, followed by
      // GetPath. For example, if parsing yields local scope with parts a and b, the prefix is
      // "#a."; typing on to a and bc keeps it, so no new search runs.
      switch (input.Scope)
      {
        case InputScope.Local:
          {
            builder.Append("#");
            break;
          }
        case InputScope.Absolute:
          {
            builder.Append("%");
            break;
          }
      }
      builder.Append(GetPath(symbolic));
      string currentPath = builder.ToString();
      bool pathChanged = (currentPath != m_LastPath);
      m_LastPath = currentPath;

      if (pathChanged)
      {
        bool searchResult = InvokeSearch(context, text);

        // m_LastPath is already updated here, so a later call with the same prefix skips the
        // search and only rescans the current list. On this failure path SolutionsAvailable is
        // raised but IndexChanged is not.
        if (!searchResult)
        {
          Index = -1;

          OnSolutionsAvailable(EventArgs.Empty);
          return;
        }
      }

      Index = -1;

      // Selects the first non-null solution whose Matches accepts the full text, or leaves -1 when
      // none does.
      for (int i = 0; i < Contributors.Solutions.Count; i++)
      {
        ISolution solution = Contributors.Solutions[i];

        if (solution != null && solution.Matches(text))
        {
          Index = i;
          break;
        }
      }

      // SolutionsAvailable is raised only when the list was rebuilt; IndexChanged is raised on
      // every call that reaches this point.
      if(pathChanged)
      {
        OnSolutionsAvailable(EventArgs.Empty);
      }

      OnIndexChanged(System.EventArgs.Empty);
    }

    public override void FreeResources()
    {
      m_LastPath = null;
      base.FreeResources();
    }

    /// <summary>
    /// Gets a path representation of the given symbolic info.
    /// </summary>
    /// <param name="symbolic">the symbolic info which should be converted</param>
    /// <returns>a path representation of the given symbolic info</returns>
    private string GetPath(SymbolicInfo symbolic)
    {
      // Invalid input returns its raw text. Otherwise the path holds every part except the last,
      // and the last part adds text only when it is an array access or the sole quoted identifier.
      StringBuilder result = new StringBuilder();
      if (!symbolic.IsValid)
      {
        return symbolic.Text;
      }

      // Each of these parts is written quoted if it was quoted, with its index list joined by ", "
      // in brackets, and followed by a dot.
      for (int i = 0; i < symbolic.Parts.Count - 1; i++)
      {
        Part element = symbolic.Parts[i];

        if (element.HasQuotes)
        {
          result.Append('"').Append(element.Identifier).Append('"');
        }
        else
        {
          result.Append(element.Identifier);
        }

        if (element.IsArrayAccess)
        {
          result.Append('[').Append(string.Join(", ", element.ArrayAccess)).Append(']');
        }

        result.Append('.');
      }

      Part first = symbolic.Parts.First;
      Part last = symbolic.Parts.Last;

      // For the last part only the finished indices appear, each followed by ", ". For example, a
      // quoted Data followed by x with indices 1 and 2 gives "Data".x[1, ], with quotes around
      // Data.
      if (last.IsArrayAccess)
      {
        if (last.HasQuotes)
        {
          result.Append('"').Append(last.Identifier).Append('"');
        }
        else
        {
          result.Append(last.Identifier);
        }

        result.Append('[');

        for (int i = 0; i < last.ArrayAccess.Count - 1; i++)
        {
          result.Append(last.ArrayAccess[i]).Append(", ");
        }

        result.Append(']');
      }
      else if (last == first && last.HasQuotes)
      {
        result.Append('"');
      }

      return result.ToString();
    }
  }
}
