#region Using statements

using System;
using System.Collections.Generic;

using Siemens.Welrator.PlcLanguages.BlockLogic;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.SettingsService;

using Siemens.Welrator.Lang.Block.UDT;
using Siemens.Welrator.Lang.Model.Block.Pou;

using Siemens.Welrator.Lang.SwTarget;
using Siemens.Welrator.Lang.BlockHandling;

using Siemens.Welrator.Lang.Telemetry;
using Siemens.Welrator.Lang.Telemetry.DOL;

#endregion

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
  /// <summary>
  /// Keeps one user's favourite instructions per instruction set, persisted as string arrays of
  /// identifiers in the settings service under a per-set id.
  /// </summary>
  public class FavouritesManager
  {
    #region static fields and constants

    private static readonly ISplDiagnostics<FavouritesManager> s_Log = Siemens.Welrator.Lang.Telemetry.DOLInternal.SplDiagnosticsProvider.New<FavouritesManager>();

    private const string c_SettingsTemplateId = "Simatic/Lang/Frame/Instructions/Simatic-Lang-Instructions-Template";

    private const string c_SettingsIdPrefix = "Simatic/Lang/Frame/Instructions/";

    private const string c_ShowFavouritesInEditorId = "Simatic/Lang/Frame/Instructions/ShowFavouritesInEditor";

    /// <summary>
    /// Shared by all managers and guarded by locking on itself, so every working context sees and
    /// edits the same cached list per set.
    /// </summary>
    private static readonly Dictionary<string, IList<string>> s_InstructionSets = new Dictionary<string, IList<string>>();

    #endregion

    #region members

    private readonly ISettingsService                   m_SettingsService;
    private readonly IList<IInstructionSetProvider>     m_InstructionSetProviders;
    
    // note: this flag is a sealed copy
    private bool m_ShowFavouritesInEditor;

    #endregion

    #region public properties

    public bool ShowFavouritesInEditor
    {
      get => m_ShowFavouritesInEditor;
      
      set
      {
        if (m_ShowFavouritesInEditor != value)
        {
          m_ShowFavouritesInEditor = value;

          if (m_SettingsService.SettingExists(c_ShowFavouritesInEditorId)) // don't crash when frame has no such setting
            m_SettingsService.SetValue(c_ShowFavouritesInEditorId, (m_ShowFavouritesInEditor) ? 1 : 0);

          OnShowFavouritesInEditorChanged(EventArgs.Empty);
        }
      }
    }

    private IList<string> this[string instructionSetName]
    {
      get
      {
        if (String.IsNullOrEmpty(instructionSetName))
          return null;

        // Lookup and insertion happen under one lock, so two callers can never both load and add
        // the same name.
        lock (s_InstructionSets)
        {
          // get instruction set from static dictionary
          if (s_InstructionSets.ContainsKey(instructionSetName))
            return s_InstructionSets[instructionSetName];

          // instruction set wasn't available in dictionary: load settings, add to dictionary and return
          IList<string> newList = LoadSetting(instructionSetName);
          // The returned list is the cached instance itself, so callers' edits change the cache
          // directly.
          s_InstructionSets.Add(instructionSetName, newList);
          return newList;
        }
      }
    }

    #endregion

    #region events handling

    public event EventHandler ShowFavouritesInEditorChanged;
    private void OnShowFavouritesInEditorChanged(EventArgs args)
    {
      if (ShowFavouritesInEditorChanged != null)
        ShowFavouritesInEditorChanged(this, args);
    }

    public static event EventHandler<FavouritesChangedArgs> FavouritesChanged;
    /// <summary>
    /// Static so every manager's listeners hear changes to the shared lists; the sender is always
    /// null.
    /// </summary>
    private static void OnFavouritesChanged(string instructionSetName, ListChangedReason reason, IGuiElementNode element, int index)
    {
      // note: never pass the managers member to the event handler, its value will be LastWrite-Won on concurrent working context changes!

      if (FavouritesChanged != null)
        FavouritesChanged(null, new FavouritesChangedArgs(instructionSetName, reason, element, index));
    }

    #endregion

    #region construction and destruction

    public FavouritesManager(IWorkingContext workingContext)
    {
      // abort in case of uninitialized working context
      if (workingContext == null)
        throw new ArgumentNullException(nameof(workingContext));

      // instantiate private instruction set provider list
      m_InstructionSetProviders = new List<IInstructionSetProvider>();

      // load settings service and add callback delegate
      m_SettingsService = (ISettingsService)workingContext.DlcManager.Load("Siemens.Automation.CommonServices.SettingsService");
      // Subscribes before reading the initial value so a change made from elsewhere updates this
      // flag too.
      m_SettingsService.AddSettingChangedEventHandler(c_ShowFavouritesInEditorId, SettingsService_SettingChanged);

      // set options flag
      this.ShowFavouritesInEditor = m_SettingsService.GetValue<int>(c_ShowFavouritesInEditorId) == 1;
    }

    #endregion

    #region internal methods and overrides

    internal SortedList<int, IGuiElementNode> GetInstructionSet(string instructionSetName)
    {
      // A null or empty name has no stored list, so nothing is shown for it.
      if (String.IsNullOrEmpty(instructionSetName))
        return new SortedList<int, IGuiElementNode>();

      // A copy is taken under the lock, so concurrent edits of the shared list are never seen
      // half-done.
      IList<string> instructionStringList;
      lock (s_InstructionSets)
        instructionStringList = new List<string>(this[instructionSetName]);

      // A stored list equal to the template default stands for "never customised", so the provider
      // defaults are shown instead.
      if (this.IsDefaultInstructionSet(instructionStringList))
        instructionStringList = this.GetDefaultInstructions();

      SortedList<int, IGuiElementNode> instructionList = new SortedList<int, IGuiElementNode>();

      // Keys keep the position in the stored list, so identifiers no provider resolves leave gaps;
      // for example, with the second of three unresolved, the keys are 0 and 2.
      for (int index = 0; index < instructionStringList.Count; index++)
      {
        IGuiElementNode element = this.FindElement(instructionStringList[index]);

        if (element != null)
          instructionList.Add(index, element);
      }
      
      return instructionList;
    }

    internal void AddInstruction(string instructionSetName, IGuiElementNode element)
    {
      if (String.IsNullOrEmpty(instructionSetName))
      {
        s_Log.Error($"AddInstruction: Missing instruction set name. Cannot add instruction.");
        return;
      }

      lock (s_InstructionSets)
      {
        // get internal instruction list
        IList<string> instructionSet = this[instructionSetName];

        // Before the first edit, the template placeholder is replaced in place by the real
        // provider defaults, so the saved list starts from what the user saw.
        if (this.IsDefaultInstructionSet(instructionSet))
          this.ExpandDefaultInstructions(instructionSet);

        // add only new instruction
        string identifier = element.GetIdentifier();

        // Duplicates and identifiers no provider can resolve are ignored, and nothing is saved or
        // raised.
        if (!instructionSet.Contains(identifier) && this.FindElement(identifier) != null)
        {
          // add instruction to list
          instructionSet.Add(identifier);

          // save setting
          this.SaveSetting(instructionSetName, instructionSet);

          // fire change event
          OnFavouritesChanged(instructionSetName, ListChangedReason.Add, element, (instructionSet.Count - 1));
        }
      }
    }

    internal void InsertInstruction(string instructionSetName, int index, IGuiElementNode element)
    {
      if (String.IsNullOrEmpty(instructionSetName))
      {
        s_Log.Error($"InsertInstruction: Missing instruction set name. Cannot insert instruction.");
        return;
      }

      lock (s_InstructionSets)
      {
        // get internal instruction list
        IList<string> instructionSet = this[instructionSetName];

        if (this.IsDefaultInstructionSet(instructionSet))
          this.ExpandDefaultInstructions(instructionSet);

        string identifier = element.GetIdentifier();

        // The index must be inside the current list, so inserting at Count (appending) is ignored;
        // AddInstruction is the way to append.
        if (index >= 0 && index < instructionSet.Count && !instructionSet.Contains(identifier))
        {
          // insert instruction to list
          instructionSet.Insert(index, identifier);

          // save setting
          this.SaveSetting(instructionSetName, instructionSet);

          // fire change event
          OnFavouritesChanged(instructionSetName, ListChangedReason.Add, element, index);
        }
      }
    }

    internal void RemoveInstruction(string instructionSetName, IGuiElementNode element)
    {
      if (String.IsNullOrEmpty(instructionSetName))
      {
        s_Log.Error($"RemoveInstruction: Missing instruction set name. Cannot remove instruction.");
        return;
      }

      lock (s_InstructionSets)
      {
        // get internal instruction list
        IList<string> instructionSet = this[instructionSetName];

        if (this.IsDefaultInstructionSet(instructionSet))
          this.ExpandDefaultInstructions(instructionSet);

        // get to-be-removed instruction
        string identifier = element.GetIdentifier();
        // The position is read before removal so the event can report where the item was.
        int index = instructionSet.IndexOf(identifier);

        if (index >= 0)
        {
          // remove instruction from list
          instructionSet.Remove(identifier);

          // save setting
          this.SaveSetting(instructionSetName, instructionSet);

          // fire change event
          OnFavouritesChanged(instructionSetName, ListChangedReason.Remove, element, index);
        }
      }
    }

    internal void AddInstructionSetProvider(IInstructionSetProvider setProvider)
    {
      // add provider if it's not already in our list
      if (setProvider != null && !this.m_InstructionSetProviders.Contains(setProvider))
        this.m_InstructionSetProviders.Add(setProvider);
    }

    internal void RemoveInstructionSetProvider(IInstructionSetProvider setProvider)
    {
      // remove provider if it's in our list
      if (this.m_InstructionSetProviders.Contains(setProvider))
        this.m_InstructionSetProviders.Remove(setProvider);
    }

    #endregion

    #region private methods

    private void SettingsService_SettingChanged(object sender, SettingChangedEventArgs args)
    {
      if (args.SettingInfo.Id == c_ShowFavouritesInEditorId)
      {
        // Any value other than 1 counts as off.
        bool settingValue = args.NewState.GetValue<int>() == 1;

        // note: flag will be sealed by set_ accessor, thus we can use the property at this point
        this.ShowFavouritesInEditor = settingValue;
      }
    }

    private IList<string> LoadSetting(string instructionSetName)
    {
      // build complete setting id
      string settingId = c_SettingsIdPrefix + instructionSetName;

      // load setting array or default value if setting isn't available
      string[] instructionArray;

      if (this.m_SettingsService.SettingExists(settingId))
      {
        // get settings array
        instructionArray = this.m_SettingsService.GetValue<string[]>(settingId);
      }
      else if (this.m_SettingsService.TemplateExists(c_SettingsTemplateId))
      {
        // get default value from template
        instructionArray = this.m_SettingsService.GetTemplateInfo(c_SettingsTemplateId).GetDefaultValue<string[]>();
      }
      else
      {
        instructionArray = Array.Empty<string>();
        s_Log.Error($"LoadSetting: Settings template couldn't be found.");
      }

      // Copied into a List so the cache can grow and shrink; the array from the settings service
      // is never modified.
      return new List<string>(instructionArray);
    }

    private void SaveSetting(string instructionSetName, IList<string> list)
    {
      // build temp array
      string[] settingArray = new string[list.Count];

      // fill array
      list.CopyTo(settingArray, 0);

      // build complete settings id
      string settingsId = c_SettingsIdPrefix + instructionSetName;

      // create setting if not already available
      if (!this.m_SettingsService.SettingExists(settingsId) && this.m_SettingsService.TemplateExists(c_SettingsTemplateId))
      {
        // The setting is created from the template on the first save, so sets that were never
        // edited keep no entry of their own.
        this.m_SettingsService.CreateSetting(settingsId, c_SettingsTemplateId);

        if (!this.m_SettingsService.SettingExists(settingsId))
          s_Log.Error($"SaveSetting: Setting '{settingsId}' couldn't be created.");
      }

      // save setting if it's available
      if (this.m_SettingsService.SettingExists(settingsId))
        this.m_SettingsService.SetValue(settingsId, settingArray);
    }

    private IList<string> GetDefaultInstructions()
    {
      List<string> defaultInstructons = new List<string>();
      SortedList<short, string> sortedInstructionList = new SortedList<short, string>();

      foreach (IInstructionSetProvider provider in this.m_InstructionSetProviders)
      {
        IGuiElementNode[] elements = provider.GetDefaultFavorites();

        if (elements != null)
        {
          foreach (IGuiElementNode element in elements)
          {
            // SortedList rejects duplicate keys, so two default favourites with the same
            // DefaultFavourite rank from any providers throw here.
            sortedInstructionList.Add(element.FilterElement.DefaultFavourite, element.GetIdentifier());
          }
        }
      }
      
      foreach (string identifier in sortedInstructionList.Values)
      {
        defaultInstructons.Add(identifier);
      }        

      // Returns the sorted Values view, ordered by rank rather than by provider order.
      return sortedInstructionList.Values;
    }

    private bool IsDefaultInstructionSet(IList<string> list)
    {
      // check if setting template is available
      if (this.m_SettingsService.TemplateExists(c_SettingsTemplateId))
      {
        // get default value from template
        string[] defaultValue = this.m_SettingsService.GetTemplateInfo(c_SettingsTemplateId).GetDefaultValue<string[]>();

        // A length or order difference means the user has customised the list; without a template,
        // no list ever counts as default.
        if (list.Count != defaultValue.Length)
          return false;

        for (int index = 0; index < defaultValue.Length; index++)
        {
          if (defaultValue[index] != list[index])
            return false;
        }

        return true;
      }

      return false;
    }

    private IGuiElementNode FindElement(string identifier)
    {
      IGuiElementNode element = null;

      // iterate through all element providers to find the instruction element
      foreach (IInstructionSetProvider provider in this.m_InstructionSetProviders)
      {
        // The first provider in registration order that resolves the identifier wins.
        element = provider.FindInstruction(identifier);

        if (element != null)
          break;
      }

      return element;
    }

    private void ExpandDefaultInstructions(IList<string> list)
    {
      // Clears and refills the same instance so the cached dictionary entry stays valid.
      list.Clear();

      foreach (string identifier in this.GetDefaultInstructions())
      {
        list.Add(identifier);
      }
    }

    #endregion
  }
}
