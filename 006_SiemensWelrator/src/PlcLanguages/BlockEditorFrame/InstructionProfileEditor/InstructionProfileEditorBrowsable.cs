/*
 * Wraps one instruction tree node so a browsing UI can show it with Selected, Icon, Name,
 * Description, BlockType and BlockNumber values and expand it into wrapped children. The
 * constructor builds a property container of delegate adapters that read and write the node
 * through this class's properties, and it subscribes to the node's change events to refresh those
 * adapters and a class-wide static event. Children are built once, on the first Children query;
 * for instruction and version nodes the child list is first reconciled with the library's part
 * information for the device family. Setting a leaf's block number copies it into the other
 * versions of the same block.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Automation.Basics.DataBinding;
using System.Reflection;
using System.ComponentModel;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.InstructionProfileEditor
{
    /// <summary>
    /// Provides a browsable wrapper for instructions whose properties are exposed by a
    /// property container.
    /// </summary>
    public class InstructionProfileEditorBrowsable : IBrowsable, IServiceProvider, IWorkingContextProvider
    {
        #region Constants
        /// <summary>
        /// Defines an attribute name of a selected instruction element.
        /// </summary>
        public const string s_SelectedPropertyName = "Selected";

        /// <summary>
        /// Defines an attribute name of an instructions icon.
        /// </summary>
        public const string s_IconPropertyName = "Icon";

        /// <summary>
        /// Defines an attribute name of an instructions name.
        /// </summary>
        public const string s_NamePropertyName = "Name";

        /// <summary>
        /// Defines an attribute name of an instructions dexcription.
        /// </summary>
        public const string s_DescriptionPropertyName = "Description";

        /// <summary>
        /// Defines an attribute name of a blocks block type.
        /// </summary>
        public const string s_BlockTypePropertyName = "BlockType";

        /// <summary>
        /// Defines an attribute name of a blocks block number.
        /// </summary>
        public const string s_BlockNumberPropertyName = "BlockNumber";

        /// <summary>
        /// Defines a name of a relation over which the object model can be traversed.
        /// </summary>
        public const string s_ChildrenRelationName = "Siemens.Welrator.PlcLanguages.BlockEditorFrame.InstructionProfileEditor.InstructionProfileEditorBrowsable.Children";

        /// <summary>
        /// Defines the minimum allowed block number.
        /// </summary>
        public const int s_MinimumBlockNumber = 0;

        /// <summary>
        /// Defines the maximum allowed block number.
        /// </summary>
        public const int s_MaximumBlockNumber = 65535;

        /// <summary>
        /// The resource prefix used to get the resources from if the concerned instruction is a group.
        /// </summary>
        public const string s_InstructionBrowserResourcePrefix = "HeadingPalette"; //$NON-NLS$
        #endregion

        #region Fields
        /// <summary>
        /// Cached wrappers for the children, null until the first Children relation query builds
        /// them; later queries reuse this list and do not reconcile again.
        /// </summary>
        private IList<InstructionProfileEditorBrowsable> m_InnerChildrenList;
        /// <summary>
        /// The wrapped tree node; every property reads it, and the block number and selection
        /// setters write through to it.
        /// </summary>
        private IInstructionElement m_InstructionElement;
        /// <summary>
        /// Device family passed to every child wrapper; it selects which part information is
        /// requested and is the entry added to or removed from an element's PlcFamilies.
        /// </summary>
        private string m_DeviceFamily;   

        /// <summary>
        /// Holds the adapters created in InitializePropertyContainer; it is handed out through
        /// GetService and indexed by the property name constants when the node reports a change.
        /// </summary>
        private InstructionProfileEditorPropertyContainer m_PropertyContainer;
        private IWorkingContext m_WorkingContext;
        /// <summary>
        /// Created on the first GetBrowsableType call and then reused by that wrapper instance.
        /// </summary>
        private IBrowsableTypeInfo m_BrowsableTypeInfo;

        /// <summary>
        /// Loaded lazily through the PLCLibraryServiceInternal property; only the child
        /// reconciliation in GetRelatedObjects uses it.
        /// </summary>
        private Siemens.Welrator.PlcLanguages.PLInternal.VELVOTROLibraryServiceInternal m_PLCLibraryServiceInternal;
        private IInstructionProfileVisualisationService m_InstructionProfileVisualizationService;
        #endregion

        #region Properties

        /// <summary>
        /// Access to the instruction.
        /// </summary>
        public IInstructionElement InstructionElement
        {
            get { return m_InstructionElement; }
        }

        /// <summary>
        /// Gets or sets the Selected property.
        /// </summary>
        public CheckState Selected
        {
            get
            {
                // Reading and writing both go straight to the node, so every wrapper around the
                // same node shows the same check state.
                return m_InstructionElement.IsChecked;
            }
            set
            {
                // No event is raised here; the class-wide change event fires only if the node
                // raises AfterIsCheckedPropertyChanged, which the constructor subscribed to.
                m_InstructionElement.IsChecked = value;
            }
        }

        /// <summary>
        /// Gets the Icon property.
        /// </summary>
        public Image Icon
        {
            get
            {
                return m_InstructionElement.Icon;
            }
        }

        /// <summary>
        /// Gets the Name property.
        /// </summary>
        public MultiLanguageString Name
        {
            get
            {
                // Version, leaf and block alias nodes keep this raw element name because neither
                // branch below matches them.
                MultiLanguageString name = m_InstructionElement.Name;

                // Nodes of any other type take their name from the referenced GUI node when there
                // is one, and keep the raw name otherwise.
                if (m_InstructionElement.ElementType != InstructionElementTypes.InstructionCategory &&
                    m_InstructionElement.ElementType != InstructionElementTypes.InstructionVersion &&
                    m_InstructionElement.ElementType != InstructionElementTypes.InstructionElement &&
                    m_InstructionElement.ElementType != InstructionElementTypes.BlockAlias)
                {
                    if (m_InstructionElement.ReferenceGuiNode != null)
                    {
                        MultiLanguageString retVal = m_InstructionElement.ReferenceGuiNode.GetDisplayString();
                        name = retVal;
                    }
                }
                else if (m_InstructionElement.ElementType == InstructionElementTypes.InstructionCategory)
                {
                    // Category names are looked up as resources: a category named "Bit logic"
                    // becomes the resource key "HeadingPaletteBitlogic", read from this assembly's
                    // instruction browser resources.
                    string resourceName = s_InstructionBrowserResourcePrefix + m_InstructionElement.Name.Replace(" ", String.Empty);
                    MultiLanguageString retVal = new MultiLanguageString(resourceName, Assembly.GetExecutingAssembly().FullName,
                                                                         "Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.InstructionBrowser");
                    name = retVal;
                }
                return name;
            }
        }

        /// <summary>
        /// Gets the Description property.
        /// </summary>
        public MultiLanguageString Description
        {
            get
            {
                // The empty string converts to an empty MultiLanguageString, which every node type
                // except instructions and instruction blocks returns, and which they return too
                // when they have no GUI node.
                MultiLanguageString retVal = string.Empty;

                if (m_InstructionElement.ElementType == InstructionElementTypes.Instruction ||
                    m_InstructionElement.ElementType == InstructionElementTypes.InstructionBlock)
                {
                    if (m_InstructionElement.ReferenceGuiNode != null)
                    {
                        // The tooltip of the referenced GUI node serves as the description text.
                        retVal = m_InstructionElement.ReferenceGuiNode.GetToolTip();
                    }
                }
                return retVal;
            }
        }

        /// <summary>
        /// Gets or sets the BlockType property.
        /// </summary>
        public BlockClass BlockType
        {
            get
            {
                return m_InstructionElement.BlockType;
            }

            set
            {
                // Only leaf elements accept a new block type; for any other node type the
                // assignment is silently ignored.
                if (m_InstructionElement.ElementType == InstructionElementTypes.InstructionElement)
                {
                    m_InstructionElement.BlockType = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the BlockNumber property.
        /// </summary>
        public int BlockNumber
        {
            get
            {
                return m_InstructionElement.BlockNumber;
            }

            set
            {
                // Non-leaf nodes ignore the assignment. On leaves the new number is first copied
                // to the sibling versions, and then the class-wide change event is raised
                // directly, because no node event is subscribed to for block number changes.
                if (m_InstructionElement.ElementType == InstructionElementTypes.InstructionElement)
                {
                    m_InstructionElement.BlockNumber = value;
                    SynchronizeSyblingBlockNumbers();
                    InstructionElement_AfterBlockNumberPropertyChanged(m_InstructionElement, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Gets the part info service.
        /// </summary>
        private Siemens.Welrator.PlcLanguages.PLInternal.VELVOTROLibraryServiceInternal PLCLibraryServiceInternal
        {
            get
            {
                // The service is loaded from the working context's DLC manager on first use and
                // then cached; this requires a working context to have been supplied to the
                // constructor.
                if (m_PLCLibraryServiceInternal == null)
                {
                    m_PLCLibraryServiceInternal = (VELVOTROLibraryServiceInternal)(object)m_WorkingContext.DlcManager.Load("BlockLogic.PLCLibraryService", false);
                }

                return m_PLCLibraryServiceInternal;
            }
        }

        /// <summary>
        /// Gets the profile visualization service.
        /// </summary>
        private IInstructionProfileVisualisationService InstructionProfileVisualizationService
        {
            get
            {
                if (m_InstructionProfileVisualizationService == null)
                {
                    // Loaded on demand like the library service; it is used only to sign up events
                    // on child elements that are updated or created during reconciliation.
                    m_InstructionProfileVisualizationService = (IInstructionProfileVisualisationService)(object)m_WorkingContext.DlcManager.Load("Siemens.Welrator.PlcLanguages.BlockLogic.InstructionProfileVisualisationService", false);
                }

                return m_InstructionProfileVisualizationService;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the InstructionProfileEditor.Browsable class.
        /// </summary>
        public InstructionProfileEditorBrowsable(IWorkingContext workingContext, IInstructionElement instructionElement, string deviceFamily)
        {
            m_WorkingContext = workingContext;
            m_InstructionElement = instructionElement;
            m_DeviceFamily = deviceFamily;
            // The property container must exist before the event subscriptions below, because both
            // handlers index into it.
            InitializePropertyContainer();

            // Forwards IsChecked and BlockNumber changes of the node to the matching adapters so
            // bound views refresh.
            m_InstructionElement.PropertyChanged += new PropertyChangedEventHandler(InstructionElement_PropertyChanged);
            m_InstructionElement.AfterIsCheckedPropertyChanged += new EventHandler(InstructionElement_AfterIsCheckedPropertyChanged);
        }
        #endregion

        #region IBrowsable Member
        /// <summary>
        /// Every wrapper reports the same type description built from
        /// InstructionProfileEditorBrowsableTypeInfo, whose type name is this class's full name.
        /// </summary>
        IBrowsableTypeInfo IBrowsable.GetBrowsableType()
        {
            if (m_BrowsableTypeInfo == null)
            {
                m_BrowsableTypeInfo = new InstructionProfileEditorBrowsableTypeInfo();
            }

            return m_BrowsableTypeInfo;
        }

        /// <summary>
        /// Only the Children relation is answered; any other relation name yields an empty
        /// collection. The filter, sorter, preload and behavior arguments do not affect the result.
        /// </summary>
        IBrowsableCollection IBrowsable.GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            BrowsableCollection browsableCollection = new BrowsableCollection();

            // A null relationNames array makes the List constructor throw an
            // ArgumentNullException.
            if (new List<string>(relationNames).Contains(s_ChildrenRelationName))
            {
                // The child list is built only once per wrapper, so reconciliation with the
                // library runs at most once per instance.
                if (m_InnerChildrenList == null)
                {
                    m_InnerChildrenList = new List<InstructionProfileEditorBrowsable>();

                    // Stays null for category, block, leaf and alias nodes, and for nodes with an
                    // empty version GUID; in those cases every child is wrapped without filtering.
                    IList<IPartInformationNode> partInformation = null;

                    if (m_InstructionElement.ElementType == InstructionElementTypes.Instruction ||
                        m_InstructionElement.ElementType == InstructionElementTypes.InstructionVersion )
                    {
                        // An empty GUID string cannot be parsed into a Guid for the part information request.
                        if (!String.IsNullOrEmpty(m_InstructionElement.VersionGuid)) 
                        {
                            // get the part info for that profile part for the given host
                            partInformation = new List<IPartInformationNode>(PLCLibraryServiceInternal.GetPartInformationForInstruction(new Guid(m_InstructionElement.VersionGuid), m_DeviceFamily));

                            // check whether nodes are added, deleted or changed by a software update scenario
                            IList<IPartInformationNode> missingPartInformation = new List<IPartInformationNode>(partInformation);
                            // Working on copies lets the loop below iterate the live child list
                            // while recording which parts are missing and which children are
                            // obsolete, without changing the list being enumerated.
                            IList<IInstructionElement> obsoleteInstructionElements = new List<IInstructionElement>(m_InstructionElement.Children);
                            // Children and part nodes are matched by InternalName. For example,
                            // children A and B with part information B and C lead to B being
                            // updated, C being added, and A losing this device family.
                            foreach (IInstructionElement instructionElement in m_InstructionElement.Children)
                            {
                                bool found = false;
                                // The loop stops at the first match; a second child with the same
                                // internal name matches the same part node again, and removing it
                                // from the missing list a second time has no effect.
                                for (int i = 0; !found && i < partInformation.Count; i++)
                                {
                                    IPartInformationNode infoNode = partInformation[i];

                                    // if we detect a instruction element for a part information it is obviously not missing
                                    if (instructionElement.InternalName == infoNode.InternalName)
                                    {
                                        // update it if something changed
                                        instructionElement.Name = infoNode.DisplayName;
                                        instructionElement.BlockType = infoNode.Type;
                                        instructionElement.DefaultBlockNumber = infoNode.Number;
                                        // The child's check state is overwritten with the
                                        // parent's, so after reconciliation a child starts out
                                        // with the same selection as its instruction.
                                        instructionElement.IsChecked = m_InstructionElement.IsChecked;
                                        instructionElement.Icon = infoNode.Icon;

                                        // Prevents the same family from being added again on
                                        // repeated reconciliation.
                                        if ( !instructionElement.PlcFamilies.Contains(m_DeviceFamily))
                                        {
                                            instructionElement.PlcFamilies.Add(m_DeviceFamily);
                                        }

                                        InstructionProfileVisualizationService.SetEventSignUps(instructionElement);

                                        // Taking the part node out of the missing list keeps it
                                        // from being created a second time below.
                                        missingPartInformation.Remove(infoNode);
                                        obsoleteInstructionElements.Remove(instructionElement);
                                        found = true;
                                    }
                                }
                            }

                            // add missing nodes from the latest info
                            if (missingPartInformation.Count > 0)
                            {
                                foreach (IPartInformationNode infoNode in missingPartInformation)
                                {
                                    // New children start as clones of this node, and every field
                                    // that differs for a leaf is then overwritten. Block number
                                    // and default block number both start at the part's number.
                                    IInstructionElement instructionElement = (IInstructionElement)this.m_InstructionElement.Clone();
                                    instructionElement.Name = infoNode.DisplayName;
                                    instructionElement.InternalName = infoNode.InternalName;
                                    instructionElement.DefaultBlockNumber = infoNode.Number;
                                    instructionElement.BlockNumber = infoNode.Number;
                                    instructionElement.BlockType = infoNode.Type;
                                    instructionElement.ElementType = InstructionElementTypes.InstructionElement;
                                    instructionElement.IsChecked = m_InstructionElement.IsChecked;
                                    instructionElement.PlcFamilies.Add(m_DeviceFamily);
                                    instructionElement.Icon = infoNode.Icon;
                                    // The parent link is what SynchronizeSyblingBlockNumbers later
                                    // walks up to find the version and the block.
                                    instructionElement.Parent = this.m_InstructionElement;

                                    InstructionProfileVisualizationService.SetEventSignUps(instructionElement);
                                    this.m_InstructionElement.Children.Add(instructionElement);
                                }
                            }

                            // An obsolete child only leaves this device family. It is detached and
                            // removed from the list only when no family still uses it, so children
                            // shared with other families survive.
                            if (obsoleteInstructionElements.Count > 0)
                            {
                                foreach (IInstructionElement instructionElement in obsoleteInstructionElements)
                                {
                                    instructionElement.PlcFamilies.Remove(m_DeviceFamily);
                                    if (instructionElement.PlcFamilies.Count == 0)
                                    {
                                        instructionElement.Parent = null;
                                        // Removal is safe here because the loop enumerates the
                                        // obsolete copy, not the live child list.
                                        this.m_InstructionElement.Children.Remove(instructionElement);
                                    }
                                }
                            }
                        }
                    }

                    if (m_InstructionElement.Children.Count > 0)
                    {
                        foreach (IInstructionElement instructionElement in m_InstructionElement.Children)
                        {
                            bool show = true;
                            // When part information was fetched, only children whose InternalName
                            // occurs in it get wrapped, which hides elements that other device
                            // families still keep.
                            if (partInformation != null)
                            {
                                show = false;
                                for (int i = 0; !show && i < partInformation.Count; i++)
                                {
                                    if (instructionElement.InternalName == partInformation[i].InternalName)
                                    {
                                        show = true;
                                    }
                                }
                            }

                            if (show)
                            {
                                // Each child wrapper gets the same working context and device
                                // family, so expanding it applies the same rules one level down.
                                InstructionProfileEditorBrowsable instructionProfileEditorBrowsable = new InstructionProfileEditorBrowsable(m_WorkingContext, instructionElement, m_DeviceFamily);
                                m_InnerChildrenList.Add(instructionProfileEditorBrowsable);
                            }
                        }
                    }
                }

                // A new collection is returned on every call, but it holds the same cached wrapper
                // instances.
                if (m_InnerChildrenList.Count > 0)
                {
                    foreach (InstructionProfileEditorBrowsable instructionProfileEditorBrowsable in m_InnerChildrenList)
                    {
                        browsableCollection.Add(instructionProfileEditorBrowsable);
                    }
                }
            }
            return browsableCollection;
        }

        bool IBrowsable.IsLink
        {
            get { return false; }
        }

        bool IBrowsable.IsDeleted
        {
            get { return false; }
        }

        /// <summary>
        /// Callers must query one relation at a time; GetRelatedObjects only checks whether the
        /// Children name is among those passed.
        /// </summary>
        bool IBrowsable.SupportsMultiRelationQuery
        {
            get { return false; }
        }
        #endregion

        #region IServiceProvider Member
        /// <summary>
        /// Property grids request IPropertyContainer to get the adapters; any service type not
        /// listed here yields null.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyContainer))
            {
                return m_PropertyContainer;
            }
            else if (serviceType == typeof(IWorkingContextProvider))
            {
                return this as IWorkingContextProvider;
            }
            else if (serviceType == typeof(IBrowsable))
            {
                return this as IBrowsable;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the working context containing this object.
        /// </summary>
        IWorkingContext IWorkingContextProvider.WorkingContext
        {
            get { return m_WorkingContext; }
        }
        #endregion

        #region Event
        /// <summary>
        /// Static backing field, so one invocation list is shared by all wrappers. A subscriber
        /// stays reachable until it unsubscribes, and the sender argument tells which wrapper
        /// changed.
        /// </summary>
        private static event EventHandler<EventArgs> s_InstructionProfileEditorBrowsableChanged;
        /// <summary>
        /// Fires if there are changes to the InstructionProfileEditorBrowsable.
        /// </summary>
        public static event EventHandler<EventArgs> InstructionProfileEditorBrowsableChanged
        {
            add
            {
                s_InstructionProfileEditorBrowsableChanged += value;
            }
            remove
            {
                s_InstructionProfileEditorBrowsableChanged -= value;
            }
        }
        #endregion

        #region Private Methods
        private void InitializePropertyContainer()
        {
            m_PropertyContainer = new InstructionProfileEditorPropertyContainer();

            // Selected is editable only on instruction, version, category and block nodes; for
            // leaf elements the setter is dropped and the column is hidden and read-only.
            Func<CheckState> selectedGetter = () => Selected;
            Action<CheckState> selectedSetter = value => Selected = value;
            bool browsable = true;
            bool editable = true;
            bool readOnly = false;
            if (m_InstructionElement.ElementType == InstructionElementTypes.InstructionElement)
            {
                selectedSetter = null;
                browsable = false;
                editable = false;
                readOnly = true;
            }
            InstructionProfileEditorPropertyAdapterBase<CheckState> selectedProperty = new InstructionProfileEditorDelegatePropertyAdapter<CheckState>(this, s_SelectedPropertyName, selectedGetter, selectedSetter, browsable, editable, readOnly, new CheckStateTypeConverter(typeof(CheckState)), new CheckStatesTypeEditor(false), null);
            m_PropertyContainer.AddProperty(selectedProperty);

            // Icon, Name and Description get no setter, so their adapters only ever read.
            InstructionProfileEditorPropertyAdapterBase<Image> iconProperty = new InstructionProfileEditorDelegatePropertyAdapter<Image>(this, s_IconPropertyName, () => Icon, null, true, false, true, null, null, null);
            m_PropertyContainer.AddProperty(iconProperty);

            InstructionProfileEditorPropertyAdapterBase<MultiLanguageString> nameProperty = new InstructionProfileEditorDelegatePropertyAdapter<MultiLanguageString>(this, s_NamePropertyName, () => Name, null, true, true, true, null, null, null);
            m_PropertyContainer.AddProperty(nameProperty);

            InstructionProfileEditorPropertyAdapterBase<MultiLanguageString> descriptionProperty = new InstructionProfileEditorDelegatePropertyAdapter<MultiLanguageString>(this, s_DescriptionPropertyName, () => Description, null, true, true, true, null, null, null);
            m_PropertyContainer.AddProperty(descriptionProperty);
            
            
            // The flags are reset because they are reused from the Selected adapter. For non-leaf
            // nodes the getter is removed, so the adapter reports null, and the column is hidden;
            // block type is always read-only here.
            Func<BlockClass> blockTypeGetter = () => BlockType;
            browsable = true;
            editable = true;
            if (m_InstructionElement.ElementType != InstructionElementTypes.InstructionElement)
            {
                blockTypeGetter = null;
                browsable = false;
            }
            InstructionProfileEditorPropertyAdapterBase<BlockClass> blockTypeProperty = new InstructionProfileEditorDelegatePropertyAdapter<BlockClass>(this, s_BlockTypePropertyName, blockTypeGetter, null, browsable, editable, true, null, null, null);
            m_PropertyContainer.AddProperty(blockTypeProperty);
            
            // Block number is the only value that can be written through the container, and only
            // on leaf elements, where a validator is attached to check the entered value.
            Func<int> blockNumberGetter = () => BlockNumber;
            Action<int> blockNumberSetter = (value) => BlockNumber = value;
            browsable = true;
            editable = true;
            readOnly = false;
            IPropertyValidateValue blockNumberValidator = null;
            if (m_InstructionElement.ElementType != InstructionElementTypes.InstructionElement)
            {
                blockNumberGetter = null;
                blockNumberSetter = null;
                browsable = false;
                readOnly = true;
            }
            else
            {
                blockNumberValidator = new InstructionProfileEditorBlockNumberValidator();
            }
            // The setter goes through the BlockNumber property, so edits from the grid also
            // trigger the sibling sync and the class-wide change event.
            InstructionProfileEditorPropertyAdapterBase<int> blockNumberProperty = new InstructionProfileEditorDelegatePropertyAdapter<int>(this, s_BlockNumberPropertyName, blockNumberGetter, blockNumberSetter, browsable, editable, readOnly, null, null, blockNumberValidator);
            m_PropertyContainer.AddProperty(blockNumberProperty);
        }

        /// <summary>
        /// Synchronizes the block numbers of all the blocks which are "non-configured",
        /// e.g. they are children of a block element which is "configured" but not currently used.
        /// This is neccessary to ensure that the current block number will be taken over the next time
        /// another part is "configured" / used.
        /// </summary>
        private void SynchronizeSyblingBlockNumbers()
        {
            // Get the block element to which this block belongs.
            if (m_InstructionElement.ElementType == InstructionElementTypes.InstructionElement)
            {
                // The sync expects the tree shape block, then version, then leaf; if either
                // ancestor has another type, nothing is synchronized.
                IInstructionElement instructionVersion = null;
                IInstructionElement instructionBlock = null;
                if (m_InstructionElement.Parent != null && m_InstructionElement.Parent.ElementType == InstructionElementTypes.InstructionVersion)
                {
                    instructionVersion = m_InstructionElement.Parent;
                }

                if (instructionVersion != null && instructionVersion.Parent != null && instructionVersion.Parent.ElementType == InstructionElementTypes.InstructionBlock)
                {
                    instructionBlock = instructionVersion.Parent;
                }

                // A block with a single version has no siblings, so the loop is skipped.
                if (instructionBlock != null && instructionBlock.Children.Count > 1)
                {
                    // Loop through all children of the block element and sync all siblings
                    // of this block element which are "non-configured" and contain 
                    // the same block as this block element.
                    foreach (IInstructionElement instructionVersionSibling in instructionBlock.Children)
                    {
                        // The edited element's own version is skipped by comparing version GUIDs;
                        // every other version under the block gets updated.
                        if (instructionVersionSibling.ElementType == InstructionElementTypes.InstructionVersion && instructionVersion.VersionGuid != instructionVersionSibling.VersionGuid)
                        {
                            IInstructionElement instructionElementSibling = null;
                            // try to find the block in every non-configured version
                            for (int i = 0; instructionElementSibling == null && i < instructionVersionSibling.Children.Count; i++)
                            {
                                IInstructionElement currentChildBlockElement = instructionVersionSibling.Children[i];
                                if (currentChildBlockElement.ElementType == InstructionElementTypes.InstructionElement &&
                                    m_InstructionElement.InternalName == currentChildBlockElement.InternalName)
                                {
                                    // BE is non-configured and has the same blockname!
                                    instructionElementSibling = currentChildBlockElement;
                                }
                            }

                            // Missing counterparts are created as clones of the edited leaf and
                            // attached to that version. For example, setting 5 on leaf X in V1,
                            // with versions V2 and V3 where only V2 holds X, sets X in V2 to 5 and
                            // creates X in V3 with number 5.
                            if (instructionElementSibling == null)
                            {
                                // sync functionality: if there is no such block create new instructionElement and set block number
                                instructionElementSibling = (IInstructionElement)this.m_InstructionElement.Clone();
                                instructionElementSibling.Name = this.m_InstructionElement.Name;
                                instructionElementSibling.InternalName = this.m_InstructionElement.InternalName;
                                instructionElementSibling.DefaultBlockNumber = this.m_InstructionElement.DefaultBlockNumber;
                                instructionElementSibling.BlockType = this.m_InstructionElement.BlockType;
                                instructionElementSibling.ElementType = this.m_InstructionElement.ElementType;
                                instructionElementSibling.IsChecked = this.m_InstructionElement.IsChecked;
                                instructionElementSibling.Parent = instructionVersionSibling;
                                instructionVersionSibling.Children.Add(instructionElementSibling);
                            }

                            // set/update block number
                            instructionElementSibling.BlockNumber = m_InstructionElement.BlockNumber;
                            // The family is added only if absent, so repeated edits do not
                            // duplicate entries.
                            if (!instructionElementSibling.PlcFamilies.Contains(m_DeviceFamily))
                            {
                                instructionElementSibling.PlcFamilies.Add(m_DeviceFamily);
                            }
                        }
                    }
                }
            }
        }

        private void InstructionElement_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The casts hold because InitializePropertyContainer registers delegate adapters of
            // exactly these types under these names.
            if (e.PropertyName == "IsChecked")
            {
                ((InstructionProfileEditorDelegatePropertyAdapter<CheckState>)m_PropertyContainer[s_SelectedPropertyName]).RaisePropertyChanged();
            }
            if (e.PropertyName == s_BlockNumberPropertyName)
            {
                ((InstructionProfileEditorDelegatePropertyAdapter<int>)m_PropertyContainer[s_BlockNumberPropertyName]).RaisePropertyChanged();
            }
        }

        private void InstructionElement_AfterIsCheckedPropertyChanged(object sender, EventArgs e)
        {
            // Block numbers set through the BlockNumber property raise the same class-wide event
            // directly.
            RaiseInstructionProfileEditorBrowsableChanged();
        }

        private void InstructionElement_AfterBlockNumberPropertyChanged(object sender, EventArgs e)
        {
            RaiseInstructionProfileEditorBrowsableChanged();
        }

        private void RaiseInstructionProfileEditorBrowsableChanged()
        {
            // With no subscribers the event field is null, so it is checked before invoking.
            if (s_InstructionProfileEditorBrowsableChanged != null)
            {
                s_InstructionProfileEditorBrowsableChanged(this, new EventArgs());
            }
        }
        #endregion
    }
}
