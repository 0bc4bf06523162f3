using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Welrator.Lang.Block.Compiler.Internal.BlockInterface;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.IOHardConfig;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Extensions;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Browsable for a member object.
    /// </summary>
    internal class MemberBrowsable : IBrowsable, IServiceProvider, IStrongCommonObjectIdSupport, IPropertyContainer, IWorkingContextProvider,
                                     Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.BrowsableGrid.IHierarchyProvider
    {
        private readonly Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.IBrowsableFactory m_Factory;
        private readonly Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.Online.IAdapterDebugSupportFactory m_DebugFactory;
        private IBrowsableCollection m_Children;
        private readonly MemberBrowsableTypeInfo m_MemberBrowsableTypeInfo;
        private readonly string m_ExtendedName;
        private readonly IMember m_Member;

        private Dictionary<string, IPropertyAdapter> m_PropertyAdapters = new Dictionary<string, IPropertyAdapter>();
        private List<string> m_PropertyAdapterNames = new List<string>();

        /// <summary>
        /// Default ctor.
        /// </summary>
        internal MemberBrowsable()
        {
        }

        /// <summary>
        /// A row of the monitoring structures grid: its services (property container, prepare job) come from
        /// <paramref name="serviceProvider"/>, its children are made by <paramref name="factory"/> when first asked for.
        /// </summary>
        internal MemberBrowsable(IMember member, IBrowsable parent, IServiceProvider serviceProvider,
                                 Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.IBrowsableFactory factory,
                                 Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.Online.IAdapterDebugSupportFactory debugFactory)
        {
            m_Member = member ?? throw new ArgumentNullException(nameof(member));
            Parent = parent ?? throw new ArgumentNullException(nameof(parent));
            ServiceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
            m_Factory = factory ?? throw new ArgumentNullException(nameof(factory));
            m_DebugFactory = debugFactory ?? throw new ArgumentNullException(nameof(debugFactory));
            m_MemberBrowsableTypeInfo = new MemberBrowsableTypeInfo();
            m_ExtendedName = GetExtendedName();
        }

        /// <summary>
        /// The services of a grid row; null for a browsable made from parent and member alone.
        /// </summary>
        internal IServiceProvider ServiceProvider { get; }

        bool Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.BrowsableGrid.IHierarchyProvider.HasChildren => m_Member.ChildrenCount > 0;

        IBrowsable Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.BrowsableGrid.IHierarchyProvider.Parent => Parent;

        IBrowsableCollection Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.BrowsableGrid.IHierarchyProvider.Children =>
            m_Children ?? (m_Children = m_Factory?.CreateChildrenCollection(m_Member, this, m_DebugFactory));

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parent">Parent browsable.</param>
        /// <param name="member">The member for this browsable.</param>
        internal MemberBrowsable(IBrowsable parent, IMember member)
        {
            m_Member = member ?? throw new ArgumentNullException("member");
            Parent = parent ?? throw new ArgumentNullException("parent");
            m_MemberBrowsableTypeInfo = new MemberBrowsableTypeInfo();
            // The extended name is the dotted path of quoted member names, built before the
            // adapters that receive it.
            m_ExtendedName = GetExtendedName();

            m_PropertyAdapters.Add("PlcLanguages.BlockInterfaceService.Name", new NamePropertyAdapter(m_ExtendedName));
            m_PropertyAdapterNames.Add("PlcLanguages.BlockInterfaceService.Name");
            IPropertyContainer memberContainer = (IPropertyContainer)member.GetService(typeof(IPropertyContainer));

            // Start values are offered only for leaf members or PVAR members. Otherwise the key is
            // still listed but maps to null.
            if (AreValuesSupportedByMember())
            {
                IPropertyAdapter propertyAdapterOfDlc = memberContainer["PlcLanguages.BlockInterfaceService.StartValue"];
                m_PropertyAdapters.Add("StartValue", new StartValuePropertyAdapter(propertyAdapterOfDlc, m_ExtendedName));
            }
            else
            {
                m_PropertyAdapters.Add("StartValue", null);
            }
            m_PropertyAdapterNames.Add("StartValue");

            // Keys are listed even when their adapter is null, so the order Name, StartValue,
            // AssignedProDiagFB always holds.
            if (IsAssignedProDiagFBValidForMember())
            {
                m_PropertyAdapters.Add("AssignedProDiagFB", new AssignedProDiagFBPropertyAdapter(m_Member, ((IWorkingContextProvider)this).WorkingContext));
            }
            else
            {
                m_PropertyAdapters.Add("AssignedProDiagFB", null);
            }
            m_PropertyAdapterNames.Add("AssignedProDiagFB");

            // The attribute adapters exist only from project version V19 onwards. A null version
            // makes the comparison null, which is not >= 0, so they are skipped.
            if (EngineeringVersion.GetCurrentVersion(((IWorkingContextProvider)this).WorkingContext)?.CompareTo(ProjectVersionConstants.V19_00) >= 0)
            {
                AddDynamicAttribute("ExternalAccessible", "PlcLanguages.BlockInterfaceService.HmiAccessible", memberContainer, new Type[] { typeof(bool) });
                AddDynamicAttribute("ExternalVisible", "PlcLanguages.BlockInterfaceService.HmiVisible", memberContainer, new Type[] { typeof(bool) });
                AddDynamicAttribute("ExternalWritable", "PlcLanguages.BlockInterfaceService.HmiWritable", memberContainer, new Type[] { typeof(bool) });
                AddDynamicAttribute("Retain", "PlcLanguages.BlockInterfaceService.RetainCheck", memberContainer, new Type[] { typeof(bool) });
                AddDynamicAttribute("Setpoint", "PlcLanguages.BlockInterfaceService.SetPoint", memberContainer, new Type[] { typeof(bool) });
                AddDynamicAttribute("DataTypeName", "PlcLanguages.BlockInterfaceService.Type", memberContainer, new Type[] { typeof(string) });

                if (AreValuesSupportedByMember())
                {
                    AddDynamicAttribute("DefaultValue", "PlcLanguages.BlockInterfaceService.Initial", memberContainer, new Type[] { typeof(string) });
                    // For Snapshot, the value "---" is hidden and shown as an empty string.
                    AddDynamicAttribute("Snapshot", "PlcLanguages.BlockInterface.Snapshot", memberContainer, new Type[] { typeof(string) }, true, new KeyValuePair<object, object>("---", string.Empty));
                }
            }
        }

        /// <summary>
        /// An internal property missing from the member container is left out entirely. Adding the
        /// same external name twice would throw from Dictionary.Add.
        /// </summary>
        private void AddDynamicAttribute(string externalName, string internalName, IPropertyContainer memberContainer, IEnumerable<Type> supportedTypes,
                                         bool hideDefaultValue = false, KeyValuePair<object, object> hiddenDefaultValue = default(KeyValuePair<object, object>))
        {
            IPropertyAdapter propertyAdapterOfDlc = memberContainer[internalName];
            if (propertyAdapterOfDlc != null)
            {
                m_PropertyAdapters.Add(externalName, new PropertyAdapterWrapper(propertyAdapterOfDlc, externalName, supportedTypes, hideDefaultValue, hiddenDefaultValue));
                m_PropertyAdapterNames.Add(externalName);
            }
        }

        #region IWorkingContextProvider Members

        IWorkingContext IWorkingContextProvider.WorkingContext
        {
            get 
            { 
                // The working context is resolved through the parent on every access. The
                // constructor already needs it, so the parent has to be set first.
                return Parent.GetService<IWorkingContextProvider>().WorkingContext;
            }
        }

        #endregion

        #region IBrowsable Members

        /// <summary>
        /// Gets the element name.
        /// </summary>
        public string ElementName { get { return "MemberName"; } }

        /// <summary>
        /// Gets the parent of this browsable.
        /// </summary>
        public IBrowsable Parent { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is a link..
        /// </summary>
        /// <exception cref="NotSupportedException">always thrown</exception>
        bool IBrowsable.IsLink { get { throw new NotSupportedException(); } }

        /// <summary>
        /// Gets a value indicating whether this instance is deleted.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is deleted; otherwise, <c>false</c>.
        /// </value>
        bool IBrowsable.IsDeleted
        {
            // The member counts as deleted once its parent is deleted or the member is disposed.
            get { return Parent.IsDeleted || m_Member.IsDisposed; }
        }

        /// <summary>
        /// Returns the uninstantiated type infos of related objects.
        /// </summary>
        /// <returns>
        /// The requested type info.
        /// </returns>
        public IBrowsableTypeInfo GetBrowsableType()
        {
            return m_MemberBrowsableTypeInfo;
        }

        /// <summary>
        /// Gets a value indicating whether this instance supports multi relation query.
        /// </summary>
        /// <exception cref="NotSupportedException">always thrown</exception>
        bool IBrowsable.SupportsMultiRelationQuery { get { throw new NotSupportedException(); } }

        /// <summary>
        /// Gets the related objects of this instance.
        /// </summary>
        /// <param name="relationNames">Specifies all relations Queries are done on.</param>
        /// <param name="filter">Specifies the filter that determines which objects should be returned.If Null, no filter will be set.
        /// Every object returned must return true on <see cref="Siemens.Automation.Basics.Browsing.IBrowsingFilter.Accept">Accept()</see>.</param>
        /// <param name="sorter">Specifies the Sorter wich shall be used for the collection.</param>
        /// <param name="preloadAttributes">Specifies the Attributes which shall be preloaded. If set to <see langword="null"/> all attributes will be preloaded.</param>
        /// <param name="collectionBehavior">Specifies the behavior of the browsable collection.</param>
        /// <returns>A browsable collection for the requested relation and filter.</returns>
        IBrowsableCollection IBrowsable.GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, Automation.Basics.Browsing.BrowsableCollectionBehavior collectionBehavior)
        {
            if (relationNames == null)
            {
                throw new ArgumentNullException("relationNames");
            }
            BrowsableCollection browsableCollection = new BrowsableCollection(collectionBehavior);
            // Only the single relation "Parent" is answered. Any other request, or several names,
            // returns an empty collection.
            if (relationNames.Length == 1 && relationNames[0] == "Parent")
            {
                browsableCollection.Add(new PlcBlockInterfaceBrowsable(Parent));
            }
            return browsableCollection;
        }
        #endregion
        #region IStrongCommonObjectIdSupport Members
        /// <summary>
        /// Gets the ID of the assemblies that contains a ICommonObjectIdResolver service providere.
        /// </summary>
        string IStrongCommonObjectIdSupport.ResolverDlcId { get { return typeof(MemberBrowsableProvider).ToString(); } }

        /// <summary>
        /// Writes the ID of the specified object.
        /// </summary>
        /// <param name="commonObject">The object for which the ID is needed.</param>
        /// <param name="writer">A ICommonObjectIdWriter used to write the ID.</param>
        /// <returns>
        /// The base object where other parts of the ID should be written.
        /// </returns>
        object IStrongCommonObjectIdSupport.WriteId(object commonObject, ICommonObjectIdWriter writer)
        {
            if (writer == null) throw new ArgumentNullException("writer");

            // The ID is the object's string form followed by the extended name, and the rest of
            // the ID is then written relative to the parent.
            writer.WriteString(commonObject + m_ExtendedName);
            return Parent;
        }

        /// <summary>
        /// Writes the relative id of the specified object.
        /// </summary>
        /// <param name="commonObject"> The object for which the ID is needed.</param>
        /// <param name="writer">A Writer that is used to write the ID.</param>
        /// <param name="baseObject">The base object for the ID relative to.</param>
        /// <returns>The new base object for a further relative part of the ID.</returns>
        /// <exception cref="System.NotSupportedException"></exception>
        object IStrongCommonObjectIdSupport.WriteRelativeId(object commonObject, ICommonObjectIdWriter writer, object baseObject)
        {
            throw new NotSupportedException();
        }
        #endregion
        #region IPropertyContainer Members
        IPropertyAdapter IPropertyContainer.this[string name]
        {
            // An unknown name throws KeyNotFoundException rather than returning null.
            get { return m_PropertyAdapters[name]; }
        }

        IList<string> IPropertyContainer.Properties
        {
            get { return m_PropertyAdapterNames; }
        }

        /// <summary>
        /// Occurs when a property is changed in this container.
        /// </summary>
        /// <exception cref="NotSupportedException">This is a passthrough property container, so it does not send any events.</exception>
        event EventHandler IPropertyContainer.ObjectChanged
        {
            add { throw new NotSupportedException(); }
            remove { throw new NotSupportedException(); }
        }

        #endregion

        #region IServiceProvider Members

        /// <summary>
        /// Gets the requested service.
        /// </summary>
        /// <param name="serviceType">The service requested.</param>
        /// <returns>The requested service.</returns>
        public object GetService(Type serviceType)
        {
            if (serviceType == null)
            {
                throw new ArgumentNullException("serviceType");
            }

            // A grid row answers from its own services first.
            object rowService = ServiceProvider?.GetService(serviceType);
            if (rowService != null)
            {
                return rowService;
            }

            // A core object request is answered from the parent, not from the member.
            if (serviceType == typeof(ICoreObject))
            {
                return MemberBrowsableProvider.GetInterface(Parent);
            }

            if (serviceType == typeof(IAttributeProvider))
            {
                return new MemberAttributeProvider(this);
            }

            if (!serviceType.IsInstanceOfType(this))
            {
                return null;
            }

            return this;
        }
        #endregion

        private string GetExtendedName()
        {
            string name = m_Member.CreateQuotedName();
            IMemberContainer parent = m_Member.Parent;
            // Walks outward through enclosing members to build the path. For example, member "b"
            // inside member "a" gives "a"."b", using the quoting from CreateQuotedName.
            while (parent is IMember)
            {
                name = (parent as IMember).CreateQuotedName() + "." + name;
                parent = parent.Parent;
            }
            return name;
        }

        private bool IsAssignedProDiagFBValidForMember()
        {
            IDataBlock dataBlock = IecplUtilities.GetIECPLObject(m_Member.MemberView.Block) as IDataBlock;
            // An assigned ProDiag FB applies only to global or instance data blocks.
            if (dataBlock == null || (dataBlock.DatablockType.Type != DatablockType.GlobalDataBlock && dataBlock.DatablockType.Type != DatablockType.InstanceDataBlock))
            {
                return false;
            }

            // The member must be a single FB instance, not an array, and must not sit inside
            // external type data.
            if (m_Member.TypeData.IsArray || m_Member.TypeData.BaseOperandType != Lang.Types.DOLExternal.TypeSystem.TypeClass.FB)
            {
                return false;
            }

            if (m_Member.InsideExternal != TypeDataKind.Normal)
            {
                return false;
            }

            return true;
        }

        private bool AreValuesSupportedByMember()
        {
            if (m_Member.ChildrenCount == 0 || m_Member.TypeData.OperandType == Lang.Types.DOLExternal.TypeSystem.TypeClass.PVAR)
            {
                return true;
            }

            return false;
        }
    }
}
