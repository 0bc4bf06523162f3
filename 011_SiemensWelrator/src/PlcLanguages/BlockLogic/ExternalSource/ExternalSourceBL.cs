/*
 * Attaches UI behaviour to an external-source core object: the host assigns CoreObject, and
 * IconProvider must be set before the icon is first requested. Property lookups are answered by
 * two indexers. The extender answers only "Icon" and the forwarder answers only the core name
 * attribute, each with an adapter that is created on first request and cached. Every other name
 * yields null, both property lists are empty, and both ObjectChanged events drop their handlers. A
 * model notification of type ModelChangedAfter with change type RestoreCompleted raises
 * SourceChanged with the core object's Id.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.ExternalSource
{
    internal class ExternalSourceBL: IBusinessLogicObject, IPropertyContainerExtender, IPropertyContainerForwarder, Automation.ObjectFrame.Notification.IBusinessLogicNotification
    {
        /// <summary>
        /// The forwarder indexer compares names against this exact full attribute name; a short
        /// name such as "Name" gets null.
        /// </summary>
        private readonly static string s_CoreAttributeName = "Siemens.Automation.ObjectFrame.ICoreAttributes.Name";

        private ICoreObject m_CoreObject;

        /// <summary>
        /// The icon adapter is built once from the subtype read on first access, and later requests
        /// return that same instance.
        /// </summary>
        private IPropertyAdapter m_IconAdapter;
        private IPropertyAdapter m_NameAdapter;

        private Common.Utilities.Icons.ExternalSourceIconProvider m_IconProvider;

        internal ICoreAttributes ICoreAttributes
        {
            get
            {
                // The attribute set is looked up again on every access, so m_CoreObject must
                // already be assigned.
                return (ICoreAttributes)m_CoreObject.GetAttributeSet(typeof(ICoreAttributes));
            }
        }

        public ExternalSourceBL(int cookie)
        {
            // The cookie is not kept; the object has no state until the host sets CoreObject.
            var ignore = cookie;
        }


        ICoreObject IBusinessLogicObject.CoreObject
        {
            get
            {
                return m_CoreObject;
            }
            set
            {
                m_CoreObject = value;
            }
        }

        #region Icon, tooltip and name forwarding
        public Common.Utilities.Icons.ExternalSourceIconProvider IconProvider
        {
            get
            {
                return m_IconProvider;
            }
            internal set
            {
                m_IconProvider = value;
            }
        }

        event EventHandler IPropertyContainerExtender.ObjectChanged
        {
            // The handler is discarded, so subscribers to this event are never called.
            add { }
            remove { }
        }

        IList<string> IPropertyContainerExtender.Properties
        {
            get
            {
                // A new empty list is returned on each call, so this extender advertises no
                // properties even though the indexer answers "Icon".
                return new List<string>();
            }
        }

        IPropertyAdapter IPropertyContainerExtender.this[string name]
        {
            get
            {
                // Look if name equals attribute name
                if (name == "Icon")
                {
                    if (m_IconAdapter == null)
                    {
                        string value = ICoreAttributes.Subtype;
                        // IconProvider must be assigned before this point, because a null provider
                        // would throw here on the first "Icon" request.
                        ImageResource imgResource = IconProvider.GetIcon(value);
                        m_IconAdapter = new PropertyAdapterSystemIcon(imgResource, ICoreAttributes.Subtype);
                    }
                    return m_IconAdapter;
                }

                return null;
            }
        }

        private Automation.ObjectFrame.NameService.INameService NameService
        {
            get
            {
                // The name service is resolved from the core object's working context on each
                // access; it is not cached.
                return ((Welrator.PlcLanguages.Utilities.Toolbox.Extensions.IWorkingContextServiceFacade)Welrator.PlcLanguages.Utilities.Toolbox.Extensions.WorkingContextExtensionFacade.Instance).GetCommonService<Automation.ObjectFrame.NameService.INameService>(m_CoreObject.GetWorkingContext());
            }
        }

        IPropertyAdapter IPropertyContainerForwarder.this[string name]
        {
            get
            {
                // Look if the name equals the attribute name
                if (name == s_CoreAttributeName)
                {
                    if (m_NameAdapter == null)
                    {
                        // The adapter receives the name service resolved at creation time, and
                        // later lookups reuse it.
                        m_NameAdapter = new PropertyAdapterExternalSourceName(this.NameService, m_CoreObject);
                    }
                    return m_NameAdapter;
                }
                return null;
            }
        }

        IList<string> IPropertyContainerForwarder.Properties
        {
            get
            {
                return new List<string>();
            }
        }

        event EventHandler IPropertyContainerForwarder.ObjectChanged
        {
            add { }
            remove { }
        }
        #endregion

        public event EventHandler<ObjectId> SourceChanged;

        void Automation.ObjectFrame.Notification.IBusinessLogicNotification.OnModelChanged(Automation.ObjectFrame.Notification.NotificationType notificationType, Automation.ObjectFrame.Notification.ModelChangeTypes modelChangeTypes, Automation.ObjectFrame.Notification.IModelChanges modelChanges)
        {
            // All other notification or change-type combinations are ignored.
            if (notificationType == Automation.ObjectFrame.Notification.NotificationType.ModelChangedAfter && modelChangeTypes == Automation.ObjectFrame.Notification.ModelChangeTypes.RestoreCompleted)
            {
                // Raised only when a subscriber is attached.
                SourceChanged?.Invoke(this, m_CoreObject.Id);
            }
        }
    }
}
