/*
 * Wraps a function that supplies an IIECPLObject and forwards every name query to a provider built
 * for whatever object the function returns at that moment. The private EntityNameProvider property
 * calls the function on each access. When the returned object differs by reference from the
 * previous one, the property asks the factory for a new provider and moves every recorded
 * NameChanged handler from the old provider to the new one. The handlers are kept in m_NameChanged
 * so that they survive these rebuilds.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.Infrastructure.DOLInternal.EntityNames;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Infrastructure.DOL.EntityNames
{
    class EntityNameProviderProxy : IEntityNameProvider
    {
        public event EventHandler<PropertyAdapterUpdateEventArgs> NameChanged 
        { 
            // The handler is attached to the current provider and moved along whenever the
            // provider is rebuilt for a different object.
            add
            {
                // Reading the property first may rebuild the provider and move the existing
                // handlers; the new handler is recorded only afterwards, so the move loop does not
                // attach it a second time.
                var lProvider = EntityNameProvider;
                lProvider.NameChanged += value;
                m_NameChanged += value;
            }
            remove
            {
                m_NameChanged -= value;
                // Uses the field rather than the property, so removing a handler never calls the
                // supplier or causes a rebuild.
                if (m_EntityNameProvider != null)
                {
                    m_EntityNameProvider.NameChanged -= value;
                }
            }
        }

        public MultiLanguageString GetName()
        {
            // Returns null while no provider exists, which is the case as long as the supplier has
            // returned only null.
            return EntityNameProvider?.GetName();
        }

        public MultiLanguageString GetNamePath()
        {
            return EntityNameProvider?.GetNamePath();
        }

        public MultiLanguageString GetSymbolicName()
        {
            return EntityNameProvider?.GetSymbolicName();
        }

        public MultiLanguageString GetAbsoluteName()
        {
            return EntityNameProvider?.GetAbsoluteName();
        }

        private IEntityNameProvider m_EntityNameProvider;
        private EventHandler<PropertyAdapterUpdateEventArgs> m_NameChanged;
        private IIECPLObject m_IecplObject;
        private readonly Func<IIECPLObject> m_IecplObjectFunc;
        private readonly IEntityNameProviderFactory m_EntityNameProviderFactory;

        public EntityNameProviderProxy(Func<IIECPLObject> iecplObject, IEntityNameProviderFactory factory)
        {
            if (iecplObject == null)
            {
                throw new ArgumentNullException(nameof(iecplObject));
            }

            if(factory == null)
            {
                throw new ArgumentNullException(nameof(factory));
            }

            m_IecplObjectFunc = iecplObject;
            m_EntityNameProviderFactory = factory;
        }

        private IEntityNameProvider EntityNameProvider
        {
            get
            {
                var lIecplObject = m_IecplObjectFunc();
                // Reference comparison; when the supplier returns null before any object has been
                // seen, the fields stay null and the factory is not called.
                if (m_IecplObject != lIecplObject)
                {
                    var lOldProvider = m_EntityNameProvider;
                    m_IecplObject = lIecplObject;
                    m_EntityNameProvider = m_EntityNameProviderFactory.CreateEntityNameProvider(m_IecplObject);
                    if (m_NameChanged != null)
                    {
                        foreach (EventHandler<PropertyAdapterUpdateEventArgs> lHandler in m_NameChanged.GetInvocationList())
                        {
                            if (lOldProvider != null)
                            {
                                lOldProvider.NameChanged -= lHandler;
                            }
                            m_EntityNameProvider.NameChanged += lHandler;
                        }
                    }
                }

                return m_EntityNameProvider;
            }
        }
    }
}
