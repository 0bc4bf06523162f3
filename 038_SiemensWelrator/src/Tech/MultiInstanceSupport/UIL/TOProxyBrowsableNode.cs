/*
 * Exposes one block interface member as a read-only node in a browsing tree, showing the member's
 * name with a fixed folder icon. The browsing framework reaches the node through its explicit
 * interface members: type info, relations and the indexer's properties. GetService returns this
 * same object for the browsing and property interfaces, and forwards working-context requests to
 * the block's core object. Children come from a collection that is built only for the
 * "TOProxyChildren" relation. Subscribers to the name property are also hooked to the
 * multi-instance service's proxy-rename event, so each rename prompts them to refresh.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.TechnologicalService.Resources;
using Siemens.Welrator.Tech.MultiInstanceSupport.DOL;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Tech.MultiInstanceSupport.UIL
{
    using System.ComponentModel;
    using Siemens.Automation.Basics.Extensions;
    using Siemens.Automation.ObjectFrame;

    internal class TOProxyBrowsableNode : IBrowsable, IPropertyContainer, IPropertyAdapter, IServiceProvider, IDisposable
    {
        /// <summary>
        /// Proxy whose block supplies Block and, through it, CoreObject; it is never reassigned
        /// after construction.
        /// </summary>
        private readonly ITOProxyDOL m_ToProxy;
        /// <summary>
        /// Member this node stands for; its MemberID is the key that Contains compares against a
        /// proxy's parent member.
        /// </summary>
        private readonly IMemberContainer m_Member;

        private MemberID MemberID
        {
            get { return m_Member.MemberID; }
        }
        /// <summary>
        /// Resolved again on every access from the core object's resolver by service id, so
        /// subscribe and unsubscribe each do their own lookup.
        /// </summary>
        private IInterfaceEditorChanges InterfaceEditorChanges
        {
            get { return CoreObject.GetResolver().Get<IInterfaceEditorChanges>("Siemens.Welrator.Tech.MultiInstanceSupport.DOL.MultiInstanceService"); }
        }
        /// <summary>
        /// One type info is shared by all nodes, since it holds no per-node state.
        /// </summary>
        private static readonly TOProxyBrowsableNodeBrowsableTypeInfo s_TOProxyBrowsableNodeBrowsableTypeInfo = new TOProxyBrowsableNodeBrowsableTypeInfo();

        IBrowsableTypeInfo IBrowsable.GetBrowsableType()
        {
            return s_TOProxyBrowsableNodeBrowsableTypeInfo;
        }

        IBrowsableCollection IBrowsable.GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter,
            string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            if (relationNames == null)
            {
                throw new ArgumentNullException("relationNames");
            }
            // Only single-relation queries are answered; any other count yields null rather than a
            // collection.
            if (relationNames.Length != 1)
            {
                return null;
            }
            // Children are built for the TOProxyChildren relation unless the member is an array
            // with more than 100 elements. For example, an array of 150 falls through to the empty
            // collection, while a structure with 150 members still gets its children.
            if (relationNames[0] == "TOProxyChildren" && (m_Member.ChildrenCount <= 100 || m_Member.TypeData.IsArray == false))
            {
                return new TOProxyBrowsableCollection(this, sorter, filter, collectionBehavior);
            }
            return new BrowsableCollection(); //return empty collection => enable lazy loading option
        }

        bool IBrowsable.IsLink => false;

        bool IBrowsable.IsDeleted => false;

        bool IBrowsable.SupportsMultiRelationQuery => false;

        /// <summary>
        /// Only "Name" and "FinalIcon" are served. Name returns this node, whose PropertyValue is
        /// the member name, and FinalIcon returns a new adapter holding the folder icon; any other
        /// name gives null.
        /// </summary>
        IPropertyAdapter IPropertyContainer.this[string name]
        {
            get
            {
                switch (name)
                {
                    case "Name":
                        {
                            return this;
                        }
                    case "FinalIcon":
                        {
                            return new SimplePropertyAdapter("Icon", GlobalStringResources.ICO_PE_MCSimTOFolder);
                        }
                    default:
                        return null;
                }
            }
        }

        IList<string> IPropertyContainer.Properties => throw new NotImplementedException();

        event EventHandler IPropertyContainer.ObjectChanged
        {
            add => throw new NotImplementedException();
            remove => throw new NotImplementedException();
        }

        void IPropertyAdapter.SetValueWithoutCommand(Object value)
        {
            throw new NotImplementedException();
        }

        Object IPropertyAdapter.PropertyValue
        {
            get
            {
                // Read from the member on every call rather than cached.
                return m_Member.Name;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        TypeConverter IPropertyAdapter.TypeConverter => null;

        Object IPropertyAdapter.TypeEditor => null;

        bool IPropertyAdapter.ReadOnly => true;

        bool IPropertyAdapter.Browsable => true;

        bool IPropertyAdapter.Enable => true;

        string IPropertyAdapter.PropertyName => throw new NotImplementedException();

        object IPropertyAdapter.PropertyOwner => throw new NotImplementedException();

        Type IPropertyAdapter.PropertyType => typeof(string);

        /// <summary>
        /// Answers the three interfaces this class implements with itself, so a caller holding any
        /// one of them can reach the others. IWorkingContextProvider comes from the block's core
        /// object, and every other type gives null.
        /// </summary>
        Object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(IBrowsable))
            {
                return this;
            }
            else if (serviceType == typeof(IPropertyContainer))
            {
                return this;
            }
            else if (serviceType == typeof(IPropertyAdapter))
            {
                return this;
            }
            else if (serviceType == typeof(IWorkingContextProvider))
            {
                return CoreObject.GetService<IWorkingContextProvider>();
            }
            return null;
        }

        /// <summary>
        /// Nothing to release here: the rename subscription is removed only through the
        /// PropertyChanged remove accessor.
        /// </summary>
        void IDisposable.Dispose()
        {
        }

        /// <summary>
        /// The member is stored as IMemberContainer, and Member casts it back to IMember to return
        /// the original argument.
        /// </summary>
        public TOProxyBrowsableNode(IMember member, ITOProxyDOL toProxy)
        {
            m_Member = member;
            m_ToProxy = toProxy;
        }

        public IMember Member => m_Member as IMember;

        /// <summary>
        /// CoreObject goes through Block to the proxy, so every resolver and service lookup in this
        /// class depends on the proxy having a block.
        /// </summary>
        public ICoreObject CoreObject => Block.CoreObject;

        public IBlock Block => m_ToProxy.Block;

        /// <summary>
        /// True when the given proxy's member sits directly under this node's member, matched by
        /// MemberID; a null proxy gives false.
        /// </summary>
        public bool Contains(ITOProxyDOL toProxy)
        {
            return toProxy != null && toProxy.Member.Parent.MemberID == MemberID;
        }

        /// <summary>
        /// Ignores which proxy was renamed and raises a general update, so every subscribed node
        /// refreshes on any rename.
        /// </summary>
        private void OnTOProxyNameChanged(object sender, TOProxyNameChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, new PropertyAdapterUpdateEventArgs());
        }

        private event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;
        /// <summary>
        /// Each add also subscribes the rename handler on the service, and each remove unsubscribes
        /// it. Adds and removes must pair up, because adding twice registers the handler twice.
        /// </summary>
        event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
        {
            add
            {
                this.PropertyChanged += value;
                InterfaceEditorChanges.TOProxyNameChanged += OnTOProxyNameChanged;
            }
            remove
            {
                this.PropertyChanged -= value;
                InterfaceEditorChanges.TOProxyNameChanged -= OnTOProxyNameChanged;
            }
        }

        /// <summary>
        /// Fixed, read-only name and value pair used for the icon; nothing in it raises
        /// PropertyChanged.
        /// </summary>
        private class SimplePropertyAdapter : IPropertyAdapter, IServiceProvider
        {
            public SimplePropertyAdapter(string name, Object value)
            {
                PropertyName = name;
                PropertyValue = value;
            }

            public string PropertyName { get; }

            public object PropertyValue { get; set; }

            /// <summary>
            /// Taken from the value held at the time of the call.
            /// </summary>
            public Type PropertyType => PropertyValue.GetType();

            object IServiceProvider.GetService(Type serviceType)
            {
                return null;
            }

            void IPropertyAdapter.SetValueWithoutCommand(Object value)
            {
                throw new NotImplementedException();
            }

            TypeConverter IPropertyAdapter.TypeConverter => null;

            Object IPropertyAdapter.TypeEditor => null;

            public virtual bool ReadOnly
            {
                get { return true; }
            }

            bool IPropertyAdapter.Browsable => true;

            bool IPropertyAdapter.Enable => true;

            public object PropertyOwner => null;

            public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;
        }

        /// <summary>
        /// Describes the node to the browser: a fixed type name, no base types, and "Name" as the
        /// attribute holding each node's display name, which matches the indexer's Name case.
        /// </summary>
        private class TOProxyBrowsableNodeBrowsableTypeInfo : IBrowsableTypeInfo
        {
            private const string NameOfNameAttribute = "Name";
            string IBrowsableTypeInfo.TypeName
            {
                get
                {
                    return "Siemens.Welrator.Lang.Model.Blocks.TOProxyBrowsableNodeTechnologicalDataBlockProxyData";
                }
            }

            IBrowsableTypeInfo[] IBrowsableTypeInfo.GetBaseTypes()
            {
                return new IBrowsableTypeInfo[0];
            }

            string IBrowsableTypeInfo.GetNameOfNameAttribute()
            {
                return NameOfNameAttribute;
            }

            MultiLanguageString IBrowsableTypeInfo.GetLocalizedTypeName(bool plural)
            {
                throw new NotImplementedException();
            }

            MultiLanguageString IBrowsableTypeInfo.GetLocalizedAttributeName(String attributeName)
            {
                throw new NotImplementedException();
            }

            ImageResource IBrowsableTypeInfo.GetIcon()
            {
                throw new NotImplementedException();
            }
        }
    }
}
