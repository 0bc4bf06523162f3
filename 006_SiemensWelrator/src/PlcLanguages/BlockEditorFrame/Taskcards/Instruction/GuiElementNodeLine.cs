/*
 * Represents one library element as a node line that can hold several versions of it, keyed by
 * version string, and forwards every IGuiElementNode member to whichever version is current.
 * AddVersion takes the type and library GUIDs from the first element and logs any later element
 * whose GUIDs differ. SetVersion switches the current element, while SelectVersion passes the
 * request to UpdateLibraryVersion instead of switching directly. The line registers for
 * storage-change notifications when it is built and deregisters on dispose, and each relevant
 * change recomputes the displayed version through the library version service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Substitute.BlockHandling;

using Siemens.Welrator.Lang.Telemetry.DOL;
using Siemens.Welrator.Lang.Telemetry.DOLInternal;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
  internal sealed class GuiElementNodeLine : GuiNodeLine, IGuiElementNodeLine, IGuiElementNode
  {
    private static readonly ISplDiagnostics<GuiElementNodeLine> s_Log = SplDiagnosticsProvider.New<GuiElementNodeLine>();

    /// <summary>
    /// Holds only non-empty version strings; a repeated version is logged and dropped, so the first
    /// element added for a version wins.
    /// </summary>
    private readonly Dictionary<string, IGuiElementNode> m_ElementVersions;

    /// <summary>
    /// Set by the constructor's AddVersion call, so it is non-null once construction finishes.
    /// </summary>
    private IGuiElementNode ElementNode { get; set; }

    /// <summary>
    /// Upper-case text of the first element's TypeGUID, which every later version is checked
    /// against.
    /// </summary>
    public string TypeGuid { get; private set; }

    public GuiElementNodeLine(InstructionLogic logic, IGuiElementNode element)
      : this(logic, element, null)
    { }

    /// <summary>
    /// AddVersion runs before RegisterNotification, so TypeGuid and LibGuid are already set when
    /// the storage handler first reads them.
    /// </summary>
    public GuiElementNodeLine(InstructionLogic logic, IGuiElementNode element, GuiNodeLine parent)
      : base(logic, element, parent)
    {
      m_ElementVersions = new Dictionary<string, IGuiElementNode>();
      AddVersion(element);
      logic.RegisterNotification(this);
    }

    public void AddVersion(IGuiElementNode element)
    {
      var version = element.Version;
      // Upper-casing makes later string comparisons with TypeGuid and LibGuid ignore letter case.
      var typeGuid = element.TypeGUID.ToString().ToUpperInvariant();
      var libGuid = element.LibGUID.ToString().ToUpperInvariant();

      if (TypeGuid == null)
        TypeGuid = typeGuid;
      else if (typeGuid != TypeGuid)
        s_Log.Error("AddVersion - Error in LibraryXML: Trying to add version '" + version + "' with different TypeGuid '" + typeGuid + "' to TypeGuid '" + TypeGuid + "'");

      if (LibGuid == null)
        LibGuid = libGuid;
      else if (libGuid != LibGuid)
        s_Log.Error("AddVersion - Error in LibraryXML: Trying to add version '" + version + "' with different LibGuid '" + libGuid + "' to LibGuid '" + LibGuid + "'");

      // An element without a version becomes current at once but is neither stored nor reported to
      // the base, so SetVersion can never return to it.
      if (string.IsNullOrEmpty(version))
      {
        ElementNode = element;
        return;
      }
      if (!m_ElementVersions.ContainsKey(version))
      {
        base.AddVersion(version);
        m_ElementVersions.Add(version, element);
        // Only the first versioned element becomes current automatically; later ones stay in the
        // map until SetVersion picks them.
        if (ElementNode == null)
          ElementNode = element;
      }
      else
      {
        s_Log.Error(String.Format("AddVersion - Error in LibraryXML: Trying to add another version '{0}' to element '{1}", version, element.GetDisplayString()));
      }
    }

    public void SetVersionLocked()
    {
      VersionIsLocked = true;
    }

    protected override IGuiNode Node => ElementNode;
    
    public override void SetVersion(string version)
    {
      if (version != SelectedVersion)
      {
        // The base call runs first because the SelectedVersion it sets decides the element; a
        // version missing from the map, such as an extra version, falls back to the first value
        // the dictionary yields.
        base.SetVersion(version);
        if (m_ElementVersions.Count > 0)
        {
          if (SelectedVersion != null && m_ElementVersions.ContainsKey(SelectedVersion))
          {
            ElementNode = m_ElementVersions[SelectedVersion];
          }
          else
          {
            ElementNode = m_ElementVersions.Values.FirstOrDefault();
          }
        }
        OnVersionChanged();
      }
    }

    public override void SelectVersion(string version)
    {
      // Requests for the current version, an extra version, or while locked do nothing; otherwise
      // ElementNode is left unchanged here and the request goes to UpdateLibraryVersion.
      if (version != SelectedVersion && !IsExtraVersion(version) && !VersionIsLocked)
      {
        UpdateLibraryVersion.InvokeForElement(Logic, ElementNode.GetDisplayString().ToString(), TypeGuid, version);
      }
    }

    protected override void OnLibraryVersionServiceStorageChanged(LVSStorageChangedEventArgs e)
    {
      // Only library-type or global storage changes whose GUID list contains this element's type
      // cause a refresh.
      if (StorageChangedKind.LibraryTypeOrGlobal == e.StorageKind)
      {
        var typeGuid = TypeGuid.ToUpperInvariant();
        if (LibGuid != null && e.GuidList.Contains(new Guid (typeGuid)))
        {
          ILibraryVersionServiceInternal lvs = Logic.LibraryVersionService;
          // The element's display version is looked up for the library's display version, so both
          // GUIDs are needed.
          string libVersion = lvs.GetVisualizationLibDisplayVersionByLibGuid(Logic.ControllerTarget, new Guid(LibGuid));
          string displayVersion = lvs.GetVisualizationElementDisplayVersionByTypeGuid(Logic.ControllerTarget, new Guid(TypeGuid), libVersion);
          if (!Versions.Contains(displayVersion))
          {
            // A version that is not among the known ones is marked as extra, which makes
            // SelectVersion ignore it.
            displayVersion = MakeExtraVersion(displayVersion);
          }
          SetVersion(displayVersion);
        }
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        Logic.DeregisterNotification(this);
      }
      base.Dispose(disposing);
    }
    
    public override IEnumerator<GuiNodeLine> GetEnumerator()
    {
      // An element line never has child lines.
      return Enumerable.Empty<GuiNodeLine>().GetEnumerator();
    }

    #region IGuiElementNode Member

    public string[,] AdditionalArguments
    {
      get { return ElementNode?.AdditionalArguments; }
    }

    public bool IsInstruction
    {
      get { return ElementNode?.IsInstruction ?? false; }
    }

    public bool IsLibraryInstruction
    {
      get { return ElementNode?.IsLibraryInstruction ?? false; }
    }

    public string ArgumentValue
    {
      get { return ElementNode?.ArgumentValue; }
    }

    public string Description
    {
      get { return ElementNode?.Description; }
    }

    public LCSFilterResults DisplayState
    {
      get { return ElementNode?.DisplayState ?? LCSFilterResults.Allowed; }
    }

    public IFilterElement FilterElement
    {
      get { return ElementNode?.FilterElement; }
    }

    public string HelpFile
    {
      get { return ElementNode?.HelpFile; }
    }

    public int HelpId
    {
      get
      {
        var result = 0;
        if (ElementNode != null)
        {
          result = ElementNode.HelpId;
          // The check uses the HelpFile property, so it applies only when the current version's
          // help file is exactly "CTPLC".
          if (ElementNode.HelpId == 120014144 && HelpFile == "CTPLC")
            result = 0; //to be avoid help window appearing
        }
        return result;
      }
    }

    /// <summary>
    /// The online-help link ("oh-hlp:" file "/" id) of the selected version's help; null without a help file or id.
    /// </summary>
    public string GetCascadedToolTipURI()
    {
      // A result of 0 here, including the suppressed id above, makes the method return null.
      int helpId = HelpId;
      return string.IsNullOrEmpty(HelpFile) || helpId == 0 ? null : "oh-hlp:" + HelpFile + "/" + helpId;
    }

    public string[] LibraryVersions
    {
      get { return ElementNode?.LibraryVersions; }
    }

    public string Version
    {
      get { return ElementNode?.Version; }
    }

    public Guid TypeGUID
    {
      get { return ElementNode?.TypeGUID ?? Guid.Empty; }
    }

    public Guid VersionGUID
    {
      get { return ElementNode?.VersionGUID ?? Guid.Empty; }
    }

    public Guid LibGUID
    {
      get { return ElementNode?.LibGUID ?? Guid.Empty; }
    }

    #endregion    
  }
}
