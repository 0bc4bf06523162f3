using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;


using Siemens.Automation.CommonServices;
using Siemens.TechTrace.Editor.Common.DataBinding;

namespace Siemens.TechTrace.Editor.Common.Browsing
{
    /// <summary>
    /// An implementation of the basic browsable support for an <see cref="Siemens.TechTrace.Editor.Common.DataBinding.IPropertyContainer"/>.
    /// Provides an implementation for a static container. E.g. purpose adapter fuollow relation.
    /// </summary>
    internal class BrowsablePropertyContainer : PropertyContainer, IBrowsable, IBrowsableEvents, IWorkingContextProvider
    {
        /// <summary>
        /// Creates an instance of this class.
        /// </summary>
        /// <param name="browsableTypeInfo">Represents the type information for the underlying <see cref="IPropertyContainer"/> object provides static data for
        /// the underlying business object. Must not be null.</param>
        /// <param name="workingContext">The application context to access common server data.</param>
        public BrowsablePropertyContainer(BrowsablePropertyContainerTypeInfo browsableTypeInfo, IWorkingContext workingContext)
            : base(GetProperties(browsableTypeInfo), GetCommandProcessor(workingContext))
        {
            // The constructor body runs only after the base call, so both checks in GetProperties
            // and GetCommandProcessor happen before these fields are set.
            m_BrowsableTypeInfo = browsableTypeInfo;
            m_WorkingContext = workingContext;
        }

        /// <summary>
        /// Gets hosted properties from the browsable type info. Includes base type properties.
        /// </summary>
        /// <param name="browsableTypeInfo">Browsable type info.</param>
        /// <returns>Hosted properties.</returns>
        private static IEnumerable<HostedPropertyDescriptor> GetProperties(BrowsablePropertyContainerTypeInfo browsableTypeInfo)
        {

            // GetProperties is an iterator, so this check runs when the base constructor first
            // enumerates the sequence, not when the method is called.
            ExceptionHelper.ThrowIfNull(browsableTypeInfo, nameof(browsableTypeInfo));

            foreach (var hostedProperty in browsableTypeInfo.Properties)
            {
                yield return hostedProperty;
            }

            // Base type properties follow the type's own properties, walked depth first; a
            // property declared on both a type and its base is yielded twice.
            var baseTypes = ((IBrowsableTypeInfo)browsableTypeInfo).GetBaseTypes().OfType<BrowsablePropertyContainerTypeInfo>();

            foreach (var baseType in baseTypes)
            {
                // Recursion has no cycle guard, so base types must form a hierarchy without loops
                // or enumeration never ends.
                foreach (var hostedProperty in GetProperties(baseType))
                {
                    yield return hostedProperty;
                }
            }
        }

        /// <summary>
        /// Get command processor. Result is never null.
        /// </summary>
        /// <param name="workingContext">The application context to access common server data.</param>
        /// <returns>Command processor.</returns>
        private static ICommandProcessor GetCommandProcessor(IWorkingContext workingContext)
        {
            ExceptionHelper.ThrowIfNull(workingContext, nameof(workingContext));

            return BusinessLogicHelper.LoadDlc<ICommandProcessor>(workingContext.DlcManager, DlcServiceId.CommandProcessor, false);
        }

        /// <summary>
        /// Gets a value indicating whether the object is expected to be already deleted.
        /// </summary>
        protected virtual bool IsDeleted { get { return false; } }

        /// <summary>
        /// <see cref="IBrowsable.GetBrowsableType"/>.
        /// </summary>
        IBrowsableTypeInfo IBrowsable.GetBrowsableType()
        {
            return this.m_BrowsableTypeInfo;
        }

        /// <summary>
        /// <see cref="IBrowsable.GetRelatedObjects"/>.
        /// </summary>
        IBrowsableCollection IBrowsable.GetRelatedObjects(
            string[] relationNames,
            IBrowsingFilter filter,
            IBrowsingSorter sorter,
            string[] preloadAttributes,
            BrowsableCollectionBehavior collectionBehavior)
        {
            if (relationNames == null)
            {
                throw new ArgumentNullException(nameof(relationNames));
            }

            // Only a single relation name is accepted, matching SupportsMultiRelationQuery
            // returning false.
            if (relationNames.Length != 1)
            {
                throw new NotSupportedException("relationNames.Length <> 1");
            }

            // The base implementation returns null; derived classes override the protected
            // overload to supply children.
            return this.GetRelatedObjects(relationNames[0], filter, sorter, collectionBehavior);
        }

        /// <summary>
        /// <see cref="IBrowsable.IsDeleted"/>.
        /// </summary>
        bool IBrowsable.IsDeleted
        {
            get
            {
                return IsDeleted;
            }
        }

        /// <summary>
        /// <see cref="IBrowsable.IsLink"/>.
        /// </summary>
        bool IBrowsable.IsLink
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// <see cref="IBrowsable.SupportsMultiRelationQuery"/>.
        /// </summary>
        bool IBrowsable.SupportsMultiRelationQuery
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// <see cref="IBrowsableEvents.ObjectChangedEvent"/>
        /// </summary>
        event BrowsableChangedEventHandler IBrowsableEvents.ObjectChangedEvent
        {
            add
            {
                // The underlying registration is added only when the first non-null handler
                // arrives, so several subscribers share one registration.
                if (value != null
                    && m_BrowsableChanged == null)
                {
                    AddEventRegistration();
                }

                // Adding a handler that is already present still combines it again; each add needs
                // its own remove.
                m_BrowsableChanged += value;
            }
            remove
            {
                // Captured before removal so the registration is dropped exactly once, on the
                // transition from some handlers to none.
                var hadEvents = m_BrowsableChanged != null;

                m_BrowsableChanged -= value;

                // Removing a handler that was never added leaves the state unchanged and does not
                // unregister.
                if (hadEvents
                    && m_BrowsableChanged == null)
                {
                    RemoveEventRegistration();
                }
            }
        }

        /// <summary>
        /// <see cref="IBrowsableEvents.TypeChangedEvent"/>
        /// </summary>
        event EventHandler<BrowsableTypeChangedEventArgs> IBrowsableEvents.TypeChangedEvent
        {
            // Type changes are never raised; subscriptions are accepted and ignored.
            add
            {
            }
            remove
            {
            }
        }

        /// <summary>
        /// <see cref="IWorkingContextProvider.WorkingContext"/>
        /// </summary>
        IWorkingContext IWorkingContextProvider.WorkingContext
        {
            get { return m_WorkingContext; }
        }

        /// <summary>
        /// Gets the related objects for the given relation name.
        /// </summary>
        /// <param name="relationName">The name of the relation.</param>
        /// <param name="filter">The filter to apply to the resulting collection.</param>
        /// <param name="sorter">The sorter to apply to the resulting collection.</param>
        /// <param name="collectionBehavior">The behavior of the resulting collection.</param>
        /// <returns>The related objects.</returns>
        protected virtual IBrowsableCollection GetRelatedObjects(
            string relationName,
            IBrowsingFilter filter,
            IBrowsingSorter sorter,
            BrowsableCollectionBehavior collectionBehavior)
        {
            return null;
        }

        /// <summary>
        /// <see cref="PropertyContainer.OnHostedPropertyChanged"/>
        /// </summary>
        protected override void OnHostedPropertyChanged(string propertyName, PropertyAdapterUpdateEventArgs args)
        {
            // The base notification runs first, so property listeners see the change before
            // browsing listeners.
            base.OnHostedPropertyChanged(propertyName, args);

            if (this.CanSendEvents)
            {
                // The delegate is copied to a local so a concurrent last unsubscribe cannot null
                // it between check and call.
                BrowsableChangedEventHandler handler = m_BrowsableChanged;
                if (handler != null)
                {
                    var e = new BrowsableChangedEventArgs(this, propertyName, null);
                    handler(this, e);
                }
            }
        }

        /// <summary>
        /// Adds information for which additional services for each property adapter should be provided.
        /// <para/>
        /// This method returns the relevant service for representing the tree. All other services are delegated to the base implementation.
        /// </summary>
        /// <param name="propertyAdapter">The property adapter to query for services.</param>
        /// <param name="serviceType">The type of the desired service.</param>
        /// <returns>The requested service or null, if no implementation was found.</returns>
        protected override object GetAdapterService(IPropertyAdapter propertyAdapter, System.Type serviceType)
        {
            // The adapter argument is checked although the three services handled here do not
            // depend on it.
            ExceptionHelper.ThrowIfNull(propertyAdapter, nameof(propertyAdapter));

            // search and exit early...
            if (serviceType == typeof(IBrowsable))
            {
                // Property adapters resolve IBrowsable to this container, so every property node
                // browses as its owner.
                return this;
            }

            if (serviceType == typeof(IWorkingContextProvider))
            {
                return this;
            }

            if (serviceType == typeof(IWorkingContext))
            {
                return m_WorkingContext;
            }

            return base.GetAdapterService(propertyAdapter, serviceType);
        }

        /// <summary>
        /// Returns an object that implements the requested service.
        /// <para/>
        /// This implementation of GetService replies the service for <see cref="IBrowsable"/> if <paramref name="serviceType"/> is <c>IBrowsable</c> and
        /// <see cref="IWorkingContext"/>-service if <paramref name="serviceType"/> is <c>IWorkingContext</c>.
        /// For all others searches the service in <see cref="PropertyContainer.GetService"/>
        /// </summary>
        /// <param name="serviceType">A <see cref="System.Type"/> object that represents the type of service object to get.</param>
        /// <returns>A service object of type <paramref name="serviceType"/>. Or null if the <see cref="IServiceProvider"/> cannot create the service.</returns>
        protected override object GetService(Type serviceType)
        {
            // search and exit early...
            if (serviceType == typeof(IBrowsable))
            {
                // Same lookup as GetAdapterService, kept in step so container-level and
                // adapter-level queries answer alike.
                return this;
            }

            if (serviceType == typeof(IWorkingContextProvider))
            {
                return this;
            }

            if (serviceType == typeof(IWorkingContext))
            {
                return m_WorkingContext;
            }

            return base.GetService(serviceType);
        }

        /// <summary>
        /// The type information for the underlying <see cref="IPropertyContainer"/> object.
        /// </summary>
        private readonly BrowsablePropertyContainerTypeInfo m_BrowsableTypeInfo;

        /// <summary>
        /// The working context.
        /// </summary>
        private readonly IWorkingContext m_WorkingContext;

        /// <summary>
        /// Browsing notification event.
        /// </summary>
        private event BrowsableChangedEventHandler m_BrowsableChanged;
    }

    /// <summary>
    /// Simple read only type info for the <see cref="BrowsablePropertyContainer"/>.
    /// </summary>
    public class BrowsablePropertyContainerTypeInfo : IBrowsableTypeInfo
    {
        /// <summary>
        /// The name of the type.
        /// </summary>
        private readonly string m_TypeName;

        /// <summary>
        /// The type icon.
        /// </summary>
        private readonly ImageResource m_Icon;

        /// <summary>
        /// The localized name of the type.
        /// </summary>
        private readonly MultiLanguageString m_LocalizedTypeName;

        /// <summary>
        /// The localized name of the type in plural.
        /// </summary>
        private readonly MultiLanguageString m_LocalizedTypeNamePlural;

        /// <summary>
        /// The base types of this type.
        /// </summary>
        private readonly IBrowsableTypeInfo[] m_BaseTypes;

        /// <summary>
        /// The name of the attribute for getting the name of the browsable object.
        /// </summary>
        private string m_NameOfName;

        /// <summary>
        /// Resolved properties.
        /// </summary>
        private ICollection<HostedPropertyDescriptor> m_Properties;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="typeName">The name of the type. Must not be null.</param>
        /// <param name="icon">The type icon.</param>
        /// <param name="localizedTypeName">The localized name of the type. Must not be null.</param>
        /// <param name="localizedTypeNamePlural">The localized name of the type in plural. Must not be null.</param>
        public BrowsablePropertyContainerTypeInfo
            (string typeName,
             MultiLanguageString localizedTypeName,
             MultiLanguageString localizedTypeNamePlural,
             ImageResource icon = null)
            : this(new IBrowsableTypeInfo[0], typeName, localizedTypeName, localizedTypeNamePlural, icon)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="typeName">The name of the type. Must not be null.</param>
        /// <param name="icon">The type icon.</param>
        /// <param name="localizedTypeName">The localized name of the type. Must not be null.</param>
        /// <param name="localizedTypeNamePlural">The localized name of the type in plural. Must not be null.</param>
        /// <param name="baseTypes">The base types of this type. Must not be null.</param>
        public BrowsablePropertyContainerTypeInfo
            (IBrowsableTypeInfo[] baseTypes,
             string typeName,
             MultiLanguageString localizedTypeName,
             MultiLanguageString localizedTypeNamePlural,
             ImageResource icon = null)
        {
            ExceptionHelper.ThrowIfNull(baseTypes, nameof(baseTypes));
            ExceptionHelper.ThrowIfEmpty(typeName, nameof(typeName));
            ExceptionHelper.ThrowIfNull(localizedTypeName, nameof(localizedTypeName));
            ExceptionHelper.ThrowIfNull(localizedTypeNamePlural, nameof(localizedTypeNamePlural));

            m_BaseTypes = baseTypes;
            m_TypeName = typeName;
            m_LocalizedTypeName = localizedTypeName;
            m_LocalizedTypeNamePlural = localizedTypeNamePlural;
            m_Icon = icon;
            // Empty means no name attribute is set; AddProperties overwrites it only with a
            // non-blank value.
            m_NameOfName = string.Empty;
            m_Properties = new PEArray<HostedPropertyDescriptor>();
        }

        /// <summary>
        /// Adds properties to the type.
        /// </summary>
        /// <param name="nameOfName">If not null and not empty, the name of the property that should be used for the '<see cref="IBrowsable.GetName"/>' methods.</param>
        /// <param name="properties">Properties to add. Must not be null.</param>
        public void AddProperties(string nameOfName, IEnumerable<HostedPropertyDescriptor> properties)
        {
            ExceptionHelper.ThrowIfNull(properties, nameof(properties));

            // A null, empty or whitespace name keeps the earlier name, so later calls can add
            // properties without resetting it.
            if (!string.IsNullOrWhiteSpace(nameOfName))
            {
                m_NameOfName = nameOfName;
            }

            foreach (var property in properties)
            {
                // Properties are appended without a duplicate check; repeated names make the first
                // match win in lookups by name.
                m_Properties.Add(property);
            }
        }

        /// <summary>
        /// Gets property info.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>Property info. Null if such a property does not exist.</returns>
        public System.Reflection.PropertyInfo GetPropertyInfo(string propertyName)
        {
            // FirstOrDefault compares names case-sensitively and returns the default when nothing
            // matches, so the next line relies on the property existing.
            var hostedProperty =
                m_Properties.FirstOrDefault(descriptor => descriptor.PropertyInfo.Name.Equals(propertyName));

            return hostedProperty.PropertyInfo;
        }

        /// <summary>
        /// Gets properties.
        /// </summary>
        public IEnumerable<HostedPropertyDescriptor> Properties
        {
            get { return this.m_Properties; }
        }

        /// <summary>
        /// <see cref="IBrowsableTypeInfo.GetBaseTypes"/>
        /// </summary>
        IBrowsableTypeInfo[] IBrowsableTypeInfo.GetBaseTypes()
        {
            return m_BaseTypes;
        }

        /// <summary>
        /// <see cref="IBrowsableTypeInfo.GetIcon"/>
        /// </summary>
        ImageResource IBrowsableTypeInfo.GetIcon()
        {
            return m_Icon;
        }

        /// <summary>
        /// <see cref="IBrowsableTypeInfo.GetLocalizedAttributeName"/>
        /// </summary>
        MultiLanguageString IBrowsableTypeInfo.GetLocalizedAttributeName(string attributeName)
        {
            var hostedProperty =
                m_Properties.FirstOrDefault(descriptor => descriptor.PropertyInfo.Name.Equals(attributeName));

            // Falls back to the raw attribute name when no localized name is present.
            if (hostedProperty.PropertyNameInternational != null)
            {
                return hostedProperty.PropertyNameInternational;
            }

            return new MultiLanguageString(attributeName);
        }

        /// <summary>
        /// <see cref="IBrowsableTypeInfo.GetLocalizedTypeName"/>
        /// </summary>
        MultiLanguageString IBrowsableTypeInfo.GetLocalizedTypeName(bool plural)
        {
            return plural ? m_LocalizedTypeNamePlural : m_LocalizedTypeName;
        }

        /// <summary>
        /// <see cref="IBrowsableTypeInfo.GetNameOfNameAttribute"/>
        /// </summary>
        string IBrowsableTypeInfo.GetNameOfNameAttribute()
        {
            return m_NameOfName;
        }

        /// <summary>
        /// <see cref="IBrowsableTypeInfo.TypeName"/>
        /// </summary>
        string IBrowsableTypeInfo.TypeName
        {
            get { return m_TypeName; }
        }
    }
}
