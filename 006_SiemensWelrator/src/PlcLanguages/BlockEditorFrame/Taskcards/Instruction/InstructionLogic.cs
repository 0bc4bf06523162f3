/*
 * Builds, caches and refreshes a tree of instruction nodes for one controller. The constructor
 * loads its services by name through the working context's DlcManager and subscribes to
 * profile-change and PLC-exchange events. SetInstructionFilter must come next, because
 * GetInstructionData throws while no filter is set. GetInstructionData fetches the raw tree
 * filtered by FilterCallback, wraps its top level into sorted GuiNodeLine objects and raises
 * InstructionSetChanged; the lazy properties, Update and both event handlers all go through it.
 * ICommandTarget calls are forwarded by command ID to the handlers in m_CommandHandler, and
 * Dispose(bool) removes the subscriptions and disposes the node lines.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.XPath;
using System.Windows.Forms;
using System.Xml.Schema;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.ExceptionHandling;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ApplicationStatus.ProgressService;
using Siemens.Automation.CommonServices.Library.Core.ExceptionHandling;
using Siemens.Automation.CommonServices.Trace;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ProjectManager;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.UserProjectManagement.BL;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Umac.DOLInternal.Util.AcpRootObjectSupport;
using Siemens.Welrator.PlcLanguages.Global.Util.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Automation.Umac.BL.AccessControl.Support;
using Siemens.Welrator.PlcLanguages.ResourceHandling;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using static Siemens.Welrator.PlcLanguages.BlockLogic.LCSDefines;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    internal class InstructionLogic : ICommandTarget, IInstructionSetProvider, IInstructionFilterable, IDisposable, IProjectVersionChanged, IServiceProvider
    {
        #region Object constructor and destructor       

        public InstructionLogic(IWorkingContext workingContext) : this(workingContext, null)
        {            
        }

        /// <summary>
        /// A null or empty treeType turns off tree-type filtering in FilterCallback. A null
        /// workingContext throws before any service is loaded.
        /// </summary>
        public InstructionLogic(IWorkingContext workingContext, string treeType)
        {
            if (workingContext == null)
                throw new ArgumentNullException("workingContext");

            WorkingContext = workingContext;
            this.TreeType  = treeType;

			// Create all objects and services
            LibraryContentService = (ILibraryContentService)(object)workingContext.DlcManager.Load("Siemens.Simatic.PlcLanguages.BlockLogic.LibraryContentService");
            LibraryContentService.ProjectProfileChangedEvent += LibraryContentService_ProjectProfileChangedEvent;

            LibraryVersionService = (ILibraryVersionServiceInternal)(object)workingContext.DlcManager.Load("Siemens.Simatic.PlcLanguages.BlockLogic.LibraryVersionService");

            CommandProcessor = (ICommandProcessor)(object)workingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor");

            MDDServiceFactory = (IMDDServiceFactory)(object)workingContext.DlcManager.Load("Siemens.Simatic.PlcLanguages.BlockLogic.MDDServiceFactory");
            MDDServiceFactory.PLCExchangedEvent += MDDServiceFactory_PLCExchanged;

            LCSResourceManager = (ILCSResourceManagerInternal)(object)workingContext.DlcManager.Load("Siemens.Simatic.PlcLanguages.BlockLogic.LCSResourceManager");

            // ProjectVersionChanged receives this instance and the resource manager; its events
            // are registered here and unregistered in Dispose(bool).
            ProjectVersionChanged = new ProjectVersionChanged(this, LCSResourceManager);
            ProjectVersionChanged.RegisterEvents();
	
			// Register command handler
			m_CommandHandler.Add("IECPL.BlockEditorFrame.Instructions.UpdateLibraryVersion", new UpdateLibraryVersion(this));
        }

        

        #endregion

        #region Public events

        public event EventHandler LogicDisposing;
        public event EventHandler VersionUpdated;

        #endregion Public events

        #region InstructionProvider Members
        
        /// <summary>
        /// Rebuilds the tree at once and throws InvalidOperationException if no filter has been set
        /// yet.
        /// </summary>
        public void Update()
        {       
            GetInstructionData();           
        }        

        /// <summary>
        /// Folder lines are grouped by LibGuid, so several lines can share one library GUID.
        /// Deregistering removes only the exact instance passed in.
        /// </summary>
        public void RegisterNotification(GuiStructureNodeLine folderNode)
        {
            m_FolderNodes.Add(folderNode.LibGuid, folderNode);            
        }

        public void DeregisterNotification(GuiStructureNodeLine folderNode)
        {               
            m_FolderNodes.Remove(folderNode.LibGuid, folderNode);
        }

        /// <summary>
        /// Element lines are grouped by TypeGuid in the same way as folder lines.
        /// </summary>
        public void RegisterNotification(GuiElementNodeLine elementNode)
        {
            m_ElementNodes.Add(elementNode.TypeGuid, elementNode);
        }

        public void DeregisterNotification(GuiElementNodeLine elementNode)
        {
            m_ElementNodes.Remove(elementNode.TypeGuid, elementNode);
        }

        public string TreeType
        {
            get; 
            set;
        }

        /// <summary>
        /// Passes the filter's controller, which is null before any filter has been set.
        /// </summary>
        public bool IsFromReadOnlyProject()
        {
            return ProjectStateHelper.IsFromReadonlyProject(ControllerTarget);
        }

        /// <summary>
        /// Built on first read through GetInstructionData. That call throws if no filter is set,
        /// and after disposal it leaves the value null because LibraryContentService is then null.
        /// </summary>
        public GuiNodeLine[] InstructionData
        {
            get
            {
                if (m_InstructionData == null)
                {
                    GetInstructionData();
                }
                return m_InstructionData;
            }
        }    

        public IWorkingContext WorkingContext
        {
            get;private set;
        }

        public ILibraryContentService LibraryContentService
        {
            get;private set;
        }

        public ILibraryVersionServiceInternal LibraryVersionService
        {
            get; private set;
        }

        public ICommandProcessor CommandProcessor
        {
            get; private set;
        }

        public IMDDServiceFactory MDDServiceFactory
        {
            get; private set;
        }

        public ILCSResourceManagerInternal LCSResourceManager
        {
            get; private set;
        }

        public ProjectVersionChanged ProjectVersionChanged
        {
            get; private set;
        }

        /// <summary>
        /// Taken from the current filter, so it is null until SetInstructionFilter supplies one.
        /// Version stores and the controller check in both event handlers use it.
        /// </summary>
        public ICoreObject ControllerTarget
        {
            get
            {
                if (m_InstructionFilter != null)
                {
                    return m_InstructionFilter.ControllerTarget;
                }
                return null;
            }
        }

        /// <summary>
        /// Calls through the public ILibraryVersionService interface, passes
        /// StoreVersionChangeAtOnce, then raises VersionUpdated; the tree is not rebuilt here.
        /// </summary>
        public void StoreLibraryVersion(Guid libGuid, string displayVersion)
        {
            ((ILibraryVersionService)LibraryVersionService).StoreLibDisplayVersionForLibGuid(ControllerTarget, libGuid, displayVersion, StoreVersionChangeAtOnce);
            OnVersionUpdate();
        }

        public void StoreElementVersion(Guid typeGuid, string displayVersion)
        {
            LibraryVersionService.StoreElementDisplayVersionForTypeGuid(ControllerTarget, typeGuid, displayVersion, StoreVersionChangeAtOnce);
            OnVersionUpdate();
        }

        /// <summary>
        /// Passed to the version service on every store call.
        /// </summary>
        public bool StoreVersionChangeAtOnce
        {
            get; set;
        }

        /// <summary>
        /// Performs the same full rebuild as Update.
        /// </summary>
        public void UpdgradeInstructionSet()
        {
            GetInstructionData();
        }

        public event EventHandler InstructionSetChanged;

        private void OnInstructionSetChanged(EventArgs args)
        {
            if (InstructionSetChanged != null)
            {
                InstructionSetChanged(this, args);
            }
        }

        /// <summary>
        /// Reads only the cached tree and never builds it, so before the first build it returns an
        /// empty array. The result is ordered by ascending DefaultFavourite value.
        /// </summary>
        public IGuiElementNode[] GetDefaultFavorites()
        {
            IList<IGuiElementNode> defaultFavorites = GetDefaultFavorites(m_InstructionData).Values;
            IGuiElementNode[] result = new IGuiElementNode[defaultFavorites.Count];
            defaultFavorites.CopyTo(result, 0);
            return result;
        }

        /// <summary>
        /// Searches only the cached tree and returns null if the tree has not been built yet.
        /// </summary>
        public IGuiElementNode FindInstruction(String typeGuid)
        {
            return FindInstruction(m_InstructionData, typeGuid);
        }


        public IGuiElementNode FindInstruction(String commandId, String argumentKey, String argumentValue, String[,] additionalArguments)
        {
            return FindInstruction(m_InstructionData, commandId, argumentKey, argumentValue, additionalArguments);
        }
        
        /// <summary>
        /// Uses the same lazy build as InstructionData, returned as the IGuiNode interface type.
        /// </summary>
        public IGuiNode[] InstructionSet
        {
            get
            {
                if (m_InstructionData == null)
                {
                    GetInstructionData();
                }
                IGuiNode[] instructionSet = m_InstructionData;
                return instructionSet;
            }
        }

        /// <summary>
        /// Returns the tree as fetched from the library content service, before it is wrapped into
        /// GuiNodeLine objects.
        /// </summary>
        public IGuiNode[] InstructionSetRaw
        {
            get
            {
                if (m_LibraryContentData == null)
                {
                    GetInstructionData();
                }
                return m_LibraryContentData;
            }
        }

        /// <summary>
        /// A null filter is stored but causes no rebuild and no event, so the old tree stays cached
        /// while ControllerTarget becomes null.
        /// </summary>
        public void SetInstructionFilter(IInstructionFilter instructionFilter)
        {
            m_InstructionFilter = instructionFilter;

            if (m_InstructionFilter != null)
            {
                GetInstructionData();
                OnInstructionFilterChanged(EventArgs.Empty);
            }
        }

        public event EventHandler InstructionFilterChanged;

        private void OnInstructionFilterChanged(EventArgs args)
        {
            if (InstructionFilterChanged != null)
            {
                InstructionFilterChanged(this, args);
            }
        }

        #endregion
        #region ICommandTarget Members

        /// <summary>
        /// Each ICommandTarget member forwards to the handler registered for the command ID.
        /// Unknown IDs get neutral answers: not responsible, an Ok result, an ignored undo, and
        /// empty strings.
        /// </summary>
        bool ICommandTarget.IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            ICommandTarget logic;
            if (m_CommandHandler.TryGetValue(command.CommandID, out logic))
            {
                return logic.IsResponsible(command);
            }
            return false;
        }

        bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            ICommandTarget logic;
            if (m_CommandHandler.TryGetValue(command.CommandID, out logic))
            {
                return logic.UpdateCommandUI(command, updateUI);
            }
            return false;
        }

        CommandResult ICommandTarget.Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            ICommandTarget logic;
            if (m_CommandHandler.TryGetValue(command.CommandID, out logic))
            {
                return logic.Execute(command);
            }
            // An unknown command reports success without doing anything.
            return new CommandResult(CommandReturnCodes.Ok);
        }

        TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            ICommandTarget logic;
            if (m_CommandHandler.TryGetValue(command.CommandID, out logic))
            {
                return logic.GetUndoBehavior(command);
            }
            return TargetUndoBehavior.Ignore;
        }

        string ICommandTarget.CreateMacro(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            ICommandTarget logic;
            if (m_CommandHandler.TryGetValue(command.CommandID, out logic))
            {
                return logic.CreateMacro(command);
            }
            return String.Empty;
        }

        void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            ICommandTarget logic;
            if (m_CommandHandler.TryGetValue(command.CommandID, out logic))
            {
                logic.GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
            }
            else
            {
                simpleDescription = string.Empty;
                detailedDescription = string.Empty;
                tooltipText = string.Empty;
            }
        }

        /// <summary>
        /// Only IAcpMappingProvider is offered; any other service type returns null.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IAcpMappingProvider))
            {
                return AcpMappingProviderFactory.Create(GetAcpOperationInfo);
            }

            return null;
        }

        /// <summary>
        /// Maps every command to a single Modify operation on the access-control root object of the
        /// command's ControllerTarget argument. The iterator runs lazily, so that argument is read
        /// only when the result is enumerated.
        /// </summary>
        private IEnumerable<AcpOperationInfo> GetAcpOperationInfo(ICommand command)
        {
            AcpRootObject rootObject = AcpRootObjectHelper.GetFromDomainObject(command.Arguments["ControllerTarget"]);
            AcpOperation op = new AcpOperation("Modify", null);
            yield return new AcpOperationInfo(rootObject, op);
        }

        #endregion

        /// <summary>
        /// OnLogicDisposing runs first, so subscribers can still use the services and data before
        /// they are cleared. Each later step checks for null, so a second call only raises
        /// LogicDisposing again.
        /// </summary>
        protected virtual void Dispose(bool disposing)
		{
			if (disposing)
            {
                OnLogicDisposing();

                // Each GuiNodeLine is disposed before the array is dropped.
                if (m_InstructionData != null)
                {
                    foreach (GuiNodeLine node in m_InstructionData)
                    {
                        node.Dispose();
                    }
                    m_InstructionData = null;
                }
                m_LibraryContentData = null;
                if (LibraryContentService != null)
                {
                    LibraryContentService.ProjectProfileChangedEvent -= LibraryContentService_ProjectProfileChangedEvent;
                    LibraryContentService = null;
                }
                if (LibraryVersionService != null)
                {
                    LibraryVersionService = null;
                }
                if (MDDServiceFactory != null)
                {
                    MDDServiceFactory.PLCExchangedEvent -= MDDServiceFactory_PLCExchanged;
                    MDDServiceFactory = null;
                }
                if (ProjectVersionChanged != null)
                {
                    ProjectVersionChanged.UnregisterEvents();
                    ProjectVersionChanged = null;
                }
                if (LCSResourceManager != null)
                {
                    LCSResourceManager = null;
                }
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}

        #region Protected methods

        /// <summary>
        /// Is called when the whole InstructionLogic is disposed.
        /// </summary>
        protected virtual void OnLogicDisposing()
        {
            if (LogicDisposing != null)
            {
                LogicDisposing(this, EventArgs.Empty);
            }
        }

        protected virtual void OnVersionUpdate()
        {
            if (VersionUpdated != null)
            {
                VersionUpdated(this, EventArgs.Empty);
            }
        }

        #endregion Protected methods

        #region Private Functions
        /// <summary>
        /// Updates the type sets if the PLC (and subsequently the local project media) was changed
        /// </summary>
        private void MDDServiceFactory_PLCExchanged(object sender, PLCExchangedEventArgs e)
        {
            // Events for other controllers are ignored; the interface-typed == compares
            // references.
            if (e.ControllerTarget == ControllerTarget)
            {
                GetInstructionData();                
            }
        }

        /// <summary>
        /// Uses the same controller check as the PLC-exchange handler; a profile change for this
        /// controller rebuilds the tree.
        /// </summary>
        private void LibraryContentService_ProjectProfileChangedEvent(object sender, ProjectProfileChangedEventArgs e)
        {
            if (e.ControllerTarget == ControllerTarget)
            {
                GetInstructionData();
            }
        }

        /// <summary>
        /// Order matters here. The old lines are disposed before the new fetch, and
        /// InstructionSetChanged fires only after both arrays are set, so handlers see the new
        /// tree. After Dispose the null LibraryContentService turns this into a no-op, but the
        /// filter check still runs first.
        /// </summary>
        private void GetInstructionData()
        {
            if (m_InstructionFilter == null)
            {
                throw new InvalidOperationException("filter is missing");
            }

            if (LibraryContentService == null)
            {
                return;
            }

            if (m_InstructionData != null)
            {
                foreach (GuiNodeLine node in m_InstructionData)
                {
                    node.Dispose();
                }
                m_InstructionData = null;
            }
            m_LibraryContentData = null;

            // The service calls FilterCallback for each element and receives the filter's
            // ControllerTarget directly.
            m_LibraryContentData = LibraryContentService.GetBasicTree(FilterCallback, m_InstructionFilter.ControllerTarget);
            m_InstructionData = ConvertTree(m_LibraryContentData);
                        
            OnInstructionSetChanged(EventArgs.Empty);
        }

        /// <summary>
        /// A non-empty TreeType hides every element of another tree type before the filter is
        /// asked. For example, with TreeType "X" an element whose TreeType is "Y" is Hidden
        /// whatever the filter would return.
        /// </summary>
        private LCSFilterResults FilterCallback(IFilterElement element)
        {
            if (!string.IsNullOrEmpty(TreeType) && element.TreeType != TreeType)
            {
                return LCSFilterResults.Hidden;
            }
            return m_InstructionFilter.Filter(element);
        }

        /// <summary>
        /// Wraps only the top level; nodes that are neither structure nor element are dropped. The
        /// result is sorted by TreeSortString with ordinal comparison, so "B" sorts before "a".
        /// Null input gives null.
        /// </summary>
        private GuiNodeLine[] ConvertTree(IEnumerable<IGuiNode> nodes)
        {
            if (nodes == null)
            {
                return null;
            }

            List<GuiNodeLine> children = new List<GuiNodeLine>();
            foreach (IGuiNode node in nodes)
            {
                IGuiStructureNode structureNode = node as IGuiStructureNode;
                if (structureNode != null)
                {
                    children.Add(new GuiStructureNodeLine(this, structureNode));
                }
                else
                {
                    IGuiElementNode elementNode = node as IGuiElementNode;
                    if (elementNode != null)
                    {
                        children.Add(new GuiElementNodeLine(this, elementNode));
                    }
                }
            }

            children.Sort((GuiNodeLine x, GuiNodeLine y) => { return String.Compare(x.TreeSortString, y.TreeSortString, StringComparison.Ordinal); });
            return children.ToArray();
        }

        /// <summary>
        /// Walks the tree depth first and collects elements whose DefaultFavourite is positive,
        /// keyed by that value; the first node met for a key wins. For example, orders 3, 1, 3 in
        /// traversal order give [order 1, first order 3], and zero or negative orders are skipped.
        /// </summary>
        private static SortedList<short, IGuiElementNode> GetDefaultFavorites(IEnumerable<IGuiNode> nodes)
        {
            SortedList<short, IGuiElementNode> favorites = new SortedList<short, IGuiElementNode>();
            if (nodes != null)
            {
                foreach (IGuiNode node in nodes)
                {
                    IGuiStructureNode structureNode = node as IGuiStructureNode;
                    if (structureNode != null)
                    {
                        SortedList<short, IGuiElementNode> childFavorites = GetDefaultFavorites(structureNode.Children);
                        foreach (KeyValuePair<short, IGuiElementNode> childEntry in childFavorites)
                        {
                            if (!favorites.ContainsKey(childEntry.Key))
                            {
                                favorites.Add(childEntry.Key, childEntry.Value);
                            }
                        }
                    }
                    // A node that is both a structure and an element is also checked here, after
                    // its children.
                    IGuiElementNode elementNode = node as IGuiElementNode;
                    if (elementNode != null)
                    {
                        short uiDefaultFavOrder = elementNode.FilterElement.DefaultFavourite;
                        if (uiDefaultFavOrder > 0)
                        {
                            if (!favorites.ContainsKey(uiDefaultFavOrder))
                            {
                                favorites.Add(uiDefaultFavOrder, elementNode);
                            }
                        }
                    }
                }
            }
            return favorites;
        }

        /// <summary>
        /// Depth-first search that returns the first element whose GetIdentifier equals the given
        /// string; a structure's children are checked before the structure itself.
        /// </summary>
        private static IGuiElementNode FindInstruction(IEnumerable<IGuiNode> nodes, String identifier)
        {
            if (nodes == null)
            {
                return null;
            }

            foreach (IGuiNode node in nodes)
            {
                IGuiStructureNode structureNode = node as IGuiStructureNode;
                if (structureNode != null)
                {
                    IGuiElementNode result = InstructionLogic.FindInstruction(structureNode.Children, identifier);
                    if (result != null)
                    {
                        return result;
                    }
                }
                IGuiElementNode elementNode = node as IGuiElementNode;
                if (elementNode != null)
                {
                    if (elementNode.GetIdentifier() == identifier)
                    {
                        return elementNode;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Matches on command ID, argument key and argument value, plus the additional arguments
        /// flattened by JoinAdditionalArguments.
        /// </summary>
        private static IGuiElementNode FindInstruction(IEnumerable<IGuiNode> nodes, String cmdID, String argKey, String argValue, String[,] additionalArgs)
        {
            if (nodes == null)
            {
                return null;
            }

            foreach (IGuiNode node in nodes)
            {
                IGuiStructureNode structureNode = node as IGuiStructureNode;
                if (structureNode != null)
                {
                    IGuiElementNode result = InstructionLogic.FindInstruction(structureNode.Children, cmdID, argKey, argValue, additionalArgs);
                    if (result != null)
                    {
                        return result;
                    }
                }
                IGuiElementNode elementNode = node as IGuiElementNode;
                if (elementNode != null &&
                    elementNode.CommandId == cmdID &&
                    elementNode.ArgumentKey == argKey &&
                    elementNode.ArgumentValue == argValue &&
                    JoinAdditionalArguments(elementNode.AdditionalArguments) == JoinAdditionalArguments(additionalArgs))
                {
                    return elementNode;
                }
            }

            return null;
        }

        /// <summary>
        /// Joins the cells row by row with no separator; for example {{"a","b"},{"c","d"}} gives
        /// "abcd". Null and a zero-size array both give the empty string, so they compare as equal.
        /// </summary>
        private static String JoinAdditionalArguments(String[,] args)
        {
            if (args == null)
            {
                return String.Empty;
            }
            else
            {
                StringBuilder result = new StringBuilder();

                for (int r = 0; r < args.GetLength(0); ++r)
                {
                    for (int c = 0; c < args.GetLength(1); ++c)
                    {
                        result.Append(args[r,c]);
                    }
                }

                return result.ToString();
            }
        }
        #endregion

        #region Private members        
        /// <summary>
        /// Stores a single value directly under its key and switches to a List when a second value
        /// arrives. HybridDictionary returns null for an absent key, which Add and GetEnumerator
        /// treat as no entry.
        /// </summary>
        class HashedBuckets<TKey, TValue> where TValue : class
        {
            public void Add(TKey key, TValue value)
            {
                object dictionaryEntry = m_Dictionary[key];
                List<TValue> dictionaryList = dictionaryEntry as List<TValue>;
                if (dictionaryList != null)
                {
                    dictionaryList.Add(value);
                }
                else
                {
                    TValue dictionaryValue = dictionaryEntry as TValue;
                    if (dictionaryValue != null)
                    {
                        // On a second value for a key, the stored value and the new one move
                        // together into a new list.
                        m_Dictionary[key] = new List<TValue> { dictionaryValue, value };
                    }
                    else
                    {
                        m_Dictionary[key] = value;
                    }
                }
            }            

			/// <summary>
			/// A value held in a list is removed from that list, and the list stays under the key.
			/// A single stored value is removed only when it is the same reference as the argument.
			/// </summary>
			public void Remove(TKey key, TValue value)
			{
				object dictionaryEntry = m_Dictionary[key];
				List<TValue> dictionaryList = dictionaryEntry as List<TValue>;
				if ((dictionaryList != null) && (dictionaryList.Contains(value)))
				{					
					dictionaryList.Remove(value);					
				}
				else if (dictionaryEntry != null && dictionaryEntry == (object)value)
				{
					m_Dictionary.Remove(key);
				}
			}

            /// <summary>
            /// Yields the list's values in insertion order, or the single stored value, or nothing
            /// for an absent key.
            /// </summary>
            public IEnumerable<TValue> GetEnumerator(TKey key)
            {
                object dictionaryEntry = m_Dictionary[key];
                List<TValue> dictionaryList = dictionaryEntry as List<TValue>;
                if (dictionaryList != null)
                {
                    foreach (TValue value in dictionaryList)
                    {
                        yield return value;
                    }
                }
                else
                {
                    TValue dictionaryValue = dictionaryEntry as TValue;
                    if (dictionaryValue != null)
                    {
                        yield return dictionaryValue;
                    }
                }
            }

            private readonly HybridDictionary m_Dictionary = new HybridDictionary();
        }

        /// <summary>
        /// Set only by SetInstructionFilter; GetInstructionData throws while it is null.
        /// </summary>
        private IInstructionFilter
					m_InstructionFilter					= null;

        /// <summary>
        /// Holds the raw tree from the library content service; m_InstructionData holds the
        /// wrapped, sorted copy of its top level.
        /// </summary>
        private IGuiNode[]
            m_LibraryContentData                          = null;

        private GuiNodeLine[]
                    m_InstructionData                           = null;
        /// <summary>
        /// Keyed by LibGuid here and by TypeGuid for element lines, and filled through the
        /// RegisterNotification and DeregisterNotification pairs.
        /// </summary>
        private readonly HashedBuckets<String, GuiStructureNodeLine>
                    m_FolderNodes                               = new HashedBuckets<String, GuiStructureNodeLine>();
        private readonly HashedBuckets<String, GuiElementNodeLine>
                    m_ElementNodes                              = new HashedBuckets<String, GuiElementNodeLine>();

        /// <summary>
        /// Maps command IDs to handler targets; filled once in the constructor.
        /// </summary>
        private readonly Dictionary<String, ICommandTarget>
                    m_CommandHandler                            = new Dictionary<String, ICommandTarget>();
        #endregion
    }
}
