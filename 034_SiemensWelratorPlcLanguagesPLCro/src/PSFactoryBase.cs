using System;
using System.Collections;
using System.Resources;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Umac.BL;
using Siemens.Automation.Types.Interfaces;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.BrowsingInterfaces;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.DomainServices.Implementation;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal.IdentManager;
using Siemens.Welrator.Lang.Exceptions;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Model.DOLExternal.Block;
using Siemens.Welrator.Lang.Model.DOLInternal.ApplicationPLC;
using Siemens.Welrator.Lang.Model.DOLInternal.DlcsUtilPLC;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.Utilities;

using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.ContextMenu;
using Siemens.Automation.UI.Controls.DomainGridUserInterface;
using Siemens.Automation.UI.Controls.Grid;

using Siemens.Welrator.PlcLanguages.PLCrossRef.DOL;


using Siemens.Welrator.Lang.BlockHandling.DOLExternal.BlockLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal.CrossReference;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
  #region PSFactoryBase class

  /// <summary>
  /// Factory base class.
  /// </summary>
  internal abstract class PSFactoryBase : IDlc, IDomainGridObjectFactory
  {
    #region Private member variables.
    /// <summary>
    /// The Working Context.
    /// </summary>
    private IWorkingContext m_WorkingContext = null;

    /// <summary>
    /// the ObjectQuery that selects the block that the program structure shows
    /// </summary>
    private ICoreObjectCollection m_SelectedGridObjects;

    /// <summary>
    /// the frame information object provides additional information where the user has double clicked at
    /// </summary>
    private FrameInformation m_FrameInformation;

    /// <summary>
    /// Local SelectionProvider
    /// </summary>
    private ILocalSelectionProvider m_LocalSelectionProvider;

    /// <summary>
    /// The grid which is to be shown in the program structure view
    /// </summary>
    internal IDomainGrid m_IDomainGrid;

    /// <summary>
    /// Local ResourceManager
    /// </summary>
    private ResourceManager m_ResourceManager = null;

    /// <summary>
    /// the Array of Duplicates
    /// </summary>
    private ArrayList m_Duplicates = null;

    /// <summary>
    /// the Array of Duplicates
    /// </summary>
    internal ArrayList Duplicates
    {
      get
      {
        // Created on first access, so readers never see null unless null is assigned through the
        // setter.
        if (m_Duplicates == null)
        {
          m_Duplicates = new ArrayList();
        }

        return m_Duplicates;
      }
      set { m_Duplicates = value; }
    }

    internal ResourceManager ResourceManager
    {
      get
      {
        if (m_ResourceManager == null)
        {
          // The resource name and this factory's assembly must match, or lookups fail when the
          // first resource is read.
          m_ResourceManager = new ResourceManager("Siemens.Welrator.PlcLanguages.PLCrossRef.ProgramStructureView.ProgramStructureGridResource", this.GetType().Assembly);
        }
        return m_ResourceManager;
      }
    }

    /// <summary>
    /// the frame information object provides additional information where the user has double clicked at
    /// </summary>
    internal FrameInformation FrameInformation
    {
      get { return m_FrameInformation; }
      set { m_FrameInformation = value; }
    }

    internal ILocalSelectionProvider LocalSelectionProvider
    {
      get { return m_LocalSelectionProvider; }
      set { m_LocalSelectionProvider = value; }
    }

    /// <summary>
    /// the ObjectQuery that selects the block that the program structure shows
    /// </summary>
    internal ICoreObjectCollection SelectedGridObjects
    {
      get { return m_SelectedGridObjects; }
      set { m_SelectedGridObjects = value; }
    }

    private IDomainGridObjectCollection m_DomainGridObjectCollection;
    /// <summary>
    /// gets or sets the domain grid Objects
    /// </summary>
    internal IDomainGridObjectCollection DomainGridObjectCollection
    {
      get { return m_DomainGridObjectCollection; }
      set { m_DomainGridObjectCollection = value; }
    }

    private IIconManager m_IconManager;
    private IIconManager IconManager
    {
      get
      {
        if (m_IconManager == null)
        {
          // Loaded with ThrowOnError.False, so m_IconManager can remain null, and it is then
          // requested again on each access; GetIcon would then fail.
          m_IconManager = WorkingContext.DlcManager.LoadByDlcId<IIconManager>(new DlcId<IIconManager>("Siemens.Welrator.PlcLanguages.PLCrossRef.IconManager"), ThrowOnError.False);
        }

        return m_IconManager;
      }
    }
    #endregion

    #region IDomainGridObjectFactory methods
    /// <summary>
    /// Empty, will be overriden by derived factory classes.
    /// </summary>
    /// <param name="colId"></param>
    /// <param name="rowId"></param>
    /// <param name="curRowDomainGridObject"></param>
    public virtual void SetCurrentCell(string colId, string rowId, object curRowDomainGridObject)
    {}

    /// <summary>
    /// Overriden in derived factory for go to function in PS.
    /// </summary>
    public virtual void GoToLocation(string colId, string rowId, object curRowDomainGridObject)
    {
    }

    /// <summary>
    /// Overriden in derived factory to handle a double click in the grid.
    /// </summary>
    public virtual void OnMouseDoubleClick(string colId, string rowId, object curRowDomainGridObject)
    {
    }
    #endregion
    
    #region IDlc Members
    /// <summary>
    /// Clone the module.
    /// </summary>
    /// <param name="workingContext">Not implemeted</param>
    /// <returns>Always null.</returns>
    public IDlc Clone(IWorkingContext workingContext)
    {
      // Cloning is not supported; callers always get null.
      return null;
    }

    /// <summary>
    /// Attach a module to a working context.
    /// </summary>
    /// <param name="workingContext"></param>
    /// <returns>True, if success - false otherwise.</returns>
    public bool Attach(IWorkingContext workingContext)
    {
      // Attach only stores the context and always reports success; WorkingContext stays null until
      // it is called.
      m_WorkingContext = workingContext;
      return true;
    }
  
    /// <summary>
    /// Return the class name of the module.
    /// </summary>
    public string ClassName
    {
      get { return GetType().FullName; }
    }

    /// <summary>
    /// returns the working context of the module
    /// </summary>
    public IWorkingContext WorkingContext
    {
      get { return m_WorkingContext; }
    }

    /// <summary>
    /// called when the module is detached
    /// </summary>
    public void Detach()
    {
    }

    /// <summary>
    /// called before a dlc is detached from the working context
    /// </summary>
    public void PreDetach()
    {
    }

    /// <summary>
    /// returns a value if it is allowed to remove the current dlc from the Wcx
    /// </summary>
    public PreDetachResults CanUnload
    {
      get
      {
        return PreDetachResults.Success;
      }
    }

    /// <summary>
    /// called after a dlc has been attached to the working context
    /// </summary>
    public void PostAttach()
    {
    }
    #endregion //public IDlc Members

    #region IDomainGridObjectFactory Members

    /// <summary>
    /// initializes the grid collection, must not be forgotten in derived classes
    /// </summary>
    public virtual void Initialize(string policy)
    {
    }

    /// <summary>
    /// Creates a new collection for the grid.
    /// </summary>
    /// <param name="context">Context to initialize the collection with.</param>
    /// <param name="policy">Policy to initialize the collection with.</param>
    /// <param name="collContext">Not used.</param>
    /// <returns>Returns a new collection.</returns>
    public virtual IDomainGridObjectCollection GetRootItems(object context, string policy, IDomainGridObjectCollectionContext collContext)
    {
      return null;
    }

    /// <summary>
    /// Required for the domain grid not used in the factory collections
    /// </summary>
    /// <param name="context"></param>
    /// <param name="id"></param>
    /// <returns></returns>
    public virtual IDomainGridObject Lookup(Object context, Object id)
    {
      return null;
    }

    /// <summary>
    /// Determines the domain object responsibility, always true.
    /// </summary>
    public bool IsResponsibleForItem(IDomainGridObject item)
    {
      return true;
    }

    /// <summary>
    /// Sorting is not supported, this returns null.
    /// </summary>
    public object CreateSortCondition(Siemens.Automation.Basics.Browsing.SortOrder[] sortOrders, object context, string policy)
    {
      return null;
    }
    #endregion

    /// <summary>
    /// Create the positioning arguments for the interface.
    /// </summary>
    /// <param name="xrefLocationInfo">The xref location</param>
    /// <returns>The args</returns>
    protected NameObjectCollection GetInterfacePositioningArguments(XRefLocationInfoContainer xrefLocationInfo)
    {
      NameObjectCollection ncArguments = new NameObjectCollection();
      // true makes the editor scroll to the interface and not to the code area.
      ncArguments.Add("ToInterface", true); // Decides if we scroll to Interface or _Code area.
      ncArguments.Add("TheRealCommand", "ScrollToGridItem");
      ncArguments.Add("UID", xrefLocationInfo.UID);
      // The target cell in the interface grid is the Type column of the row with this UID.
      ncArguments.Add("Column", "Type");
      return ncArguments;
    }

    /// <summary>
    /// Create the positioning arguments for the exact code location.
    /// </summary>
    /// <param name="xrefLocationInfo">The xref location</param>
    /// <returns>The args</returns>
    protected NameObjectCollection GetCodePositioningArguments(XRefLocationInfoContainer xrefLocationInfo)
    {
      // The capacity of 2 matches the network id and UID that follow.
      NameObjectCollection ncArguments = new NameObjectCollection(2);
      ncArguments.Add("NetID", xrefLocationInfo.NetID);
      ncArguments.Add("UID", xrefLocationInfo.UID);
      return ncArguments;
    }

    /// <summary>
    /// Update the complete grid.
    /// </summary>
    /// <param name="block">Block to base on.</param>
    /// <param name="updateCommandId">Update command.</param>
    protected void UpdateGrid(ICoreObject block, string updateCommandId)
    {
      // Without a start command there are no arguments to reuse, so the update is skipped without
      // a message.
      if (this.FrameInformation == null || this.FrameInformation.StartCommand == null || WorkingContext == null)
      {
        return;
      }

      NameObjectCollection nocArgs = new NameObjectCollection();

      // The arguments of the original start command are copied so the update command reopens the
      // view with the same parameters.
      for (var i = 0; i < this.FrameInformation.StartCommand.Arguments.Count; i++)
      {
        var entry = this.FrameInformation.StartCommand.Arguments[i];
        nocArgs.Add(entry.Key as string, entry.Value);
      }

      ICommandProcessor localCommandProcessor = this.WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor", true) as ICommandProcessor;

      if (localCommandProcessor != null)
      {
        ICommand cmdReprovisioning = localCommandProcessor.CreateCommand(updateCommandId);
        IBrowsable domainObject = block as IBrowsable;

        // When the command cannot be created or the block is not browsable, objects and arguments
        // are not set, but Execute still runs with that command, even a null one.
        if (cmdReprovisioning != null && domainObject != null)
        {
          cmdReprovisioning.CommandObjects = new ArrayList(1) { domainObject };
          cmdReprovisioning.Arguments = nocArgs;
        }

        localCommandProcessor.Execute(cmdReprovisioning);
      }
    }

    internal ImageResource GetIcon(string attributeId, ICoreObject coreObject)
    {
      if (attributeId == null)
      {
        // Both arguments are checked before the icon manager is used, so a null argument fails
        // with ArgumentNullException and not inside the manager.
        throw new ArgumentNullException("attributeId");
      }

      if (coreObject == null)
      {
        throw new ArgumentNullException("coreObject");
      }
      return IconManager.GetIcon(attributeId, coreObject);
    }

    internal ImageResource GetIconFromIdent(string attributeId, IIdent ident)
    {
      if (attributeId == null)
      {
        throw new ArgumentNullException("attributeId");
      }

      if (ident == null)
      {
        throw new ArgumentNullException("ident");
      }
      return IconManager.GetIconFromIdent(attributeId, ident);
    }
  }
  #endregion // PSFactoryBase
}
