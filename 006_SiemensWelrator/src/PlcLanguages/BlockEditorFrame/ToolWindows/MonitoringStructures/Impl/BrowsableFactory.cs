/*
 * Builds the tree of browsable nodes shown in the monitoring grid from an ISelectionInfo. Create
 * makes the root: it sets up one member offset calculator and one debug support factory for the
 * selection, plus a navigation action. It then hands the factory, the debug support factory and
 * the navigation action to CreateRoot. Every node gets a view property container, which is the
 * member's properties wrapped read-only with extra adapters for icon and the three value columns.
 * Each node also gets a service container exposing that view and a prepare job. Each node receives
 * this factory and the shared debug support factory, and CreateChildrenCollection takes these to
 * build the level below a given parent.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.Online;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl
{
    /// <summary>
    /// Holds no state besides the two injected supports, so one instance can serve any number of
    /// Create calls.
    /// </summary>
    internal class BrowsableFactory : IBrowsableFactory
    {
        private readonly IDebugSupport m_DebugSupport;
        private readonly INavigationSupport m_NavigationSupport;

        /// <summary>
        /// Create a new BrowsableFactory.
        /// </summary>
        /// <param name="debugSupport">Support to get online coordinates.</param>
        /// <param name="navigationSupport">Is used to jump in the block, on double click.</param>
        public BrowsableFactory(IDebugSupport debugSupport, INavigationSupport navigationSupport)
        {
            if (debugSupport == null)
                throw new ArgumentNullException("debugSupport");
            if (navigationSupport == null)
                throw new ArgumentNullException("navigationSupport");

            m_DebugSupport = debugSupport;
            m_NavigationSupport = navigationSupport;
        }

        /// <summary>
        /// Create a browsable for the provided selection info.
        /// </summary>
        public IBrowsable Create([NotNull] ISelectionInfo selectionInfo)
        {
            if (selectionInfo == null)
                throw new ArgumentNullException("selectionInfo");

            // Member offsets are computed relative to the selection's base offset, and this
            // calculator and debug support factory are shared by the root and, through the debug
            // factory passed on, by every descendant built from this selection.
            var memberOffsetCalculator = new MemberOffsetCalculator(selectionInfo.BaseOffset);
            var debugFactory = new AdapterDebugSupportFactory(m_DebugSupport, selectionInfo, memberOffsetCalculator);

            // This can be null: MonitoringStructuresLogic, for one, returns null when it has no
            // editor support. A null action is still registered as the INavigationAction service
            // of the root.
            INavigationAction navigationAction = m_NavigationSupport.CreateNavigationAction(selectionInfo.NetId, selectionInfo.UId);

            return CreateRoot(selectionInfo.MemberContainer, selectionInfo.Ident, selectionInfo.PropertyContainer, navigationAction, debugFactory, m_DebugSupport.CodeBlockCoreObject);
        }

        /// <summary>
        /// Create a collection of children for the provided member container.
        /// </summary>
        /// <remarks>If the container has no children, null is returned.</remarks>
        public IBrowsableCollection CreateChildrenCollection([NotNull] IMemberContainer memberContainer, IBrowsable parent, [NotNull] IAdapterDebugSupportFactory debugFactory)
        {
            if (memberContainer == null)
                throw new ArgumentNullException("memberContainer");
            if (debugFactory == null)
                throw new ArgumentNullException("debugFactory");

            // An empty container yields null rather than an empty collection, so callers must
            // handle null.
            if (memberContainer.ChildrenCount == 0)
                return null;

            var collection = new BrowsableCollection();

            foreach (IMember childMember in memberContainer)
            {
                // Null entries are skipped, so a container that reports children but enumerates
                // only nulls yields an empty, non-null collection.
                if (childMember == null)
                    continue;

                // All children share the same parent and the same debug support factory, so their
                // offsets stay relative to the one selection.
                IBrowsable child = Create(member: childMember, parent: parent, debugFactory: debugFactory);
                collection.Add(child);
            }

            return collection;
        }

        /// <summary>
        /// Get the property container for a member. It contains all properties (like name or type) of this member.
        /// </summary>
        [NotNull]
        public static IPropertyContainer GetPropertyContainer([NotNull] IMember member)
        {
            if (member == null)
                throw new ArgumentNullException("member");

            // The raw container is never null by this method's contract; the mapping makes its
            // block interface name and type properties readable under the short keys "name" and
            // "type".
            IPropertyContainer innerContainer = member.GetPropertyContainer();
            var container = new BrowsableGrid.MappingPropertyContainer(innerContainer);
            container.AddMapping("PlcLanguages.BlockInterfaceService.Name", "name");
            container.AddMapping("PlcLanguages.BlockInterfaceService.Type", "type");

            return container;
        }

        /// <summary>
        /// Get the property container for a IBLTag. It contains all properties (like type) of this member.
        /// </summary>
        [CanBeNull]
        public static IPropertyContainer GetPropertyContainer([NotNull] IBLTag blTag)
        {
            if (blTag == null)
                throw new ArgumentNullException("blTag");

            // Returns null when the tag is not an IServiceProvider or offers no
            // IPropertyContainer, unlike the IMember overload, which always returns a container.
            var innerContainer = blTag as IServiceProvider == null ? null : ((IServiceProvider) blTag).GetService<IPropertyContainer>();
            if (innerContainer == null)
                return null;

            var container = new BrowsableGrid.MappingPropertyContainer(innerContainer);
            container.AddMapping("Siemens.Automation.DomainServices.IBLTag.DataTypeName", "type");

            return container;
        }

        /// <summary>
        /// Get the property container for a data block. It contains all properties (like type) of this member.
        /// </summary>
        [CanBeNull]
        public static IPropertyContainer GetPropertyContainer([NotNull] ICoreObject dataBlock)
        {
            if (dataBlock == null)
                throw new ArgumentNullException("dataBlock");

            // Here the service is fetched through the core object rather than IServiceProvider,
            // and a missing service returns null.
            var innerContainer = (IPropertyContainer) (dataBlock.GetCoreService(typeof (IPropertyContainer)));
            if (innerContainer == null)
                return null;

            var container = new BrowsableGrid.MappingPropertyContainer(innerContainer);
            container.AddMapping("PlcLanguages.BlockLogic.DataBlock.DatablockTypestring", "type");

            return container;
        }

        /// <summary>
        /// Builds the top node. The member container may be a plain container with no value of its
        /// own, which changes what debug support the node gets.
        /// </summary>
        private IBrowsable CreateRoot(IMemberContainer memberContainer, IIdent ident, IPropertyContainer originalContainer,
            INavigationAction navigationAction, IAdapterDebugSupportFactory debugFactory, ICoreObject codeBlockCoreObject)
        {
            AdapterDebugSupport valueDebugSupport = null;
            AdapterDebugSupport valueInDebugSupport = null;
            AdapterDebugSupport valueOutDebugSupport = null;
            IPrepareJob prepareJob = null;

            // Only an IMember has online values. For any other container the three debug supports
            // and the prepare job stay null, so the value adapters get null and a null IPrepareJob
            // is registered.
            var member = memberContainer as IMember;
            if (member != null)
            {
                valueDebugSupport = debugFactory.CreateForValue(member);
                valueInDebugSupport = debugFactory.CreateForValueIn(member);
                valueOutDebugSupport = debugFactory.CreateForValueOut(member);

                // One prepare job service has to cover all three value kinds, so the supports are
                // grouped in the order value, value_in, value_out.
                prepareJob = new SequentialPrepareJob(new IPrepareJob[] {valueDebugSupport, valueInDebugSupport, valueOutDebugSupport});
            }

            // Only the root gets a "name" adapter, taking the ident's display text. Children take
            // their name from the "name" mapping of their member's property container.
            var additionalPropertyAdapters = new Dictionary<string, IPropertyAdapter>
            {
                {"icon", new BrowsableGrid.IconPropertyAdapter(this)},
                {"name", new BrowsableGrid.PropertyAdapter(this, "name", ident.Display())},
                {"value", new BrowsableGrid.ValuePropertyAdapter(this, valueDebugSupport)},
                {"value_in", new BrowsableGrid.ValuePropertyAdapter(this, valueInDebugSupport)},
                {"value_out", new BrowsableGrid.ValuePropertyAdapter(this, valueOutDebugSupport)}
            };

            // ExtendPropertyContainer requires a non-null container, so the selection's
            // PropertyContainer must not be null.
            BrowsableGrid.ViewPropertyContainer container = ExtendPropertyContainer(originalContainer, additionalPropertyAdapters);

            var serviceContainer = new Siemens.Welrator.Lang.Toolbox.ServiceContainer();
            serviceContainer.AddService(typeof (IPrepareJob), prepareJob);
            serviceContainer.AddService(typeof (IPropertyContainer), container);
            serviceContainer.AddService(typeof (INavigationAction), navigationAction);
            // The code block core object is registered only when present, so consumers asking for
            // ICoreObject on the root may get nothing.
            if (codeBlockCoreObject != null)
                serviceContainer.AddService(typeof (ICoreObject), codeBlockCoreObject);

            return new BrowsableGrid.RootBrowsable(memberContainer: memberContainer, serviceContainer: serviceContainer, factory: this, debugFactory: debugFactory);
        }

        /// <summary>
        /// Builds one child node. Unlike the root, its adapters receive the parent browsable, and
        /// the member always supplies all three debug supports.
        /// </summary>
        private IBrowsable Create(IMember member, IBrowsable parent, IAdapterDebugSupportFactory debugFactory)
        {
            AdapterDebugSupport valueDebugSupport = debugFactory.CreateForValue(member);
            AdapterDebugSupport valueInDebugSupport = debugFactory.CreateForValueIn(member);
            AdapterDebugSupport valueOutDebugSupport = debugFactory.CreateForValueOut(member);

            var prepareJob = new SequentialPrepareJob(new IPrepareJob[] {valueDebugSupport, valueInDebugSupport, valueOutDebugSupport});

            var additionalPropertyAdapters = new Dictionary<string, IPropertyAdapter>
            {
                {"icon", new BrowsableGrid.IconPropertyAdapter(parent)},
                {"value", new BrowsableGrid.ValuePropertyAdapter(parent, valueDebugSupport)},
                {"value_in", new BrowsableGrid.ValuePropertyAdapter(parent, valueInDebugSupport)},
                {"value_out", new BrowsableGrid.ValuePropertyAdapter(parent, valueOutDebugSupport)}
            };

            // Children use the mapped member container, so their "name" and "type" come from the
            // block interface properties.
            IPropertyContainer innerContainer = GetPropertyContainer(member);

            BrowsableGrid.ViewPropertyContainer container = ExtendPropertyContainer(innerContainer, additionalPropertyAdapters);
            var serviceContainer = new Siemens.Welrator.Lang.Toolbox.ServiceContainer();
            serviceContainer.AddService(typeof (IPrepareJob), prepareJob);
            serviceContainer.AddService(typeof (IPropertyContainer), container);
            // The parent's service provider is chained only when the parent is a MemberBrowsable.
            // For any other parent the child's service container has no parent provider set.
            var parentMember = parent as Siemens.Welrator.PlcLanguages.BlockLogic.MemberBrowsable;
            if (parentMember != null)
                serviceContainer.ParentServiceProvider = parentMember.ServiceProvider;

            return new Siemens.Welrator.PlcLanguages.BlockLogic.MemberBrowsable(member, parent, serviceContainer, this, debugFactory);
        }

        private static BrowsableGrid.ViewPropertyContainer ExtendPropertyContainer([NotNull] IPropertyContainer propertyContainer, Dictionary<string, IPropertyAdapter> additionalPropertyAdapters)
        {
            // The wrapper keeps the underlying properties read-only before the view adds the extra
            // adapters on top.
            IPropertyContainer container = new ReadOnlyPropertyContainerWrapper(propertyContainer);
            return new BrowsableGrid.ViewPropertyContainer(container, additionalPropertyAdapters);
        }
    }
}
