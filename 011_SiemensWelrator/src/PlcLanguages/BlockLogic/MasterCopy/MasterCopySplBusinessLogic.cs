using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.CommonServices.Library.Core;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.Lang.Model.ProgUnit;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.TiaView;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.MasterCopy
{
  /// <summary> Factory class to create the master copy SPL business logic object. </summary>  
  internal class MasterCopyBusinessLogicFactory: IBusinessLogicObjectFactory
  {    
    [Inject]
    public MasterCopyBusinessLogicFactory()
      {
      // Implemented for injecting.
      }
    #region IBusinessLogicObjectFactory Members

      /// <summary> Creates the business logic. </summary>  
      /// <param name="coreObject">coreObject</param>  
      /// <param name="serviceCookie">Factory cookie</param>  
      public IBusinessLogicObject CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
      {
        IBusinessLogicObject businessLogic = new MasterCopySplBusinessLogic(coreObject, serviceCookie);

        return businessLogic;
      }
      #endregion
  }
    /// <summary>SPL business logic for MasterCopy.</summary>
    internal class MasterCopySplBusinessLogic : IBusinessLogicObject, IPropertyContainerExtender
    {
      private ICoreObject m_CoreObject;
      private int m_ServiceCookie;
        /// <summary>
        /// MasterCopy SPL business logic constructor.
        /// </summary>
        /// <param name="coreObject">Core object</param>
        /// <param name="serviceCookie">Factory cookie</param>
        public MasterCopySplBusinessLogic(ICoreObject coreObject, int serviceCookie)
        {
            m_CoreObject = coreObject;
            m_ServiceCookie = serviceCookie;
      }
     
      /// <summary>Gets ore sets CoreObject.</summary>
      ICoreObject IBusinessLogicObject.CoreObject
      {
        get { return m_CoreObject; }
        set { m_CoreObject = value; }
      }
     
      /// <summary>Returns list of properties handles in SPL business logic.</summary>
      public IList<string> Properties
      {
        // This name must match the one checked in GetPropertyAdapter and the adapter's
        // PropertyName, or the property is listed but resolves to null.
        get { return new List<string>{"TypeInfo.NamespaceExtender"};}
      }
             
      /// <summary>Property access through name.</summary>
      /// <param name="name">Object specifying the member to access.</param>
      /// <returns>IPropertyAdapter object for the given name.</returns>
      IPropertyAdapter IPropertyContainerExtender.this[string name]
      {
        get
        {
          return GetPropertyAdapter(name);
        }
      }

      #region IPropertyContainerExtender

      /// <summary>
      /// The extender never raises this event. Changes reach listeners through the adapter's own
      /// PropertyChanged instead.
      /// </summary>
      event EventHandler IPropertyContainerExtender.ObjectChanged
        {
            add 
            {
            }
            remove
            {
            }
        }

        #endregion

        /// <summary>
        /// This method is used for getting PropertyAdapter. Based on the input parameter the proper property adapter instance
        /// will be returned.
        /// </summary>
        /// <param name="name">Name of the property</param>
        /// <returns>Returns IPropertyAdapter object</returns>
        private IPropertyAdapter GetPropertyAdapter(string name)
        {
            // Ordinal, case-sensitive comparison; any other name yields null. A null name throws
            // here.
            if (name.Equals("TypeInfo.NamespaceExtender", StringComparison.InvariantCulture))
            {
                // A fresh adapter is returned on every lookup, so each one carries its own
                // subscription state.
                return new MasterCopyTypeNamespacePropertyAdapater(m_CoreObject);
            }
            return null;
        }

    }
    #region propertyAdapter: Type namespace
    /// <summary>
    ///   Adapter for the type namespace of a master copy
    /// </summary>
    internal class MasterCopyTypeNamespacePropertyAdapater : IPropertyAdapter, IServiceProvider
    {
        /// <summary>
        ///   Notification service.
        /// </summary>
        private INotificationService m_MasterCopyNotificationService;

        /// <summary>
        ///   Notification id delivered by Notification service.
        /// </summary>
        private NotificationId m_NotificationId;

        /// <summary>
        ///   core object reference.
        /// </summary>
        private ICoreObject m_CoreObject;

        /// <summary>
        /// Gets PropertyType.
        /// </summary>
        public Type PropertyType { get; } = typeof (string);
     
        /// <summary>
        /// Constructor, intializes the property adapter and gets the notification broker.
        /// </summary>
        /// <param name="coreObject">Core object reference</param>
        public MasterCopyTypeNamespacePropertyAdapater(ICoreObject coreObject)
        {
          m_CoreObject = coreObject ?? throw new ArgumentNullException("coreObject");
          // Null when the context has no persistence or it is read-only. In that case no change
          // notifications are ever subscribed.
          m_MasterCopyNotificationService = GetNotificationBroker(m_CoreObject.GetWorkingContext());
        }

        /// <summary>
        /// On link changed.
        /// </summary>
        /// <param name="notificationType"> Notification Type </param>
        /// <param name="modelChangeTypes"> Model Change Types </param>
        /// <param name="modelChanges"> Model Changes </param>
        private void OnLinkChanged(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
          if (m_PropertyChanged != null)
          {
            m_PropertyChanged(this, new PropertyAdapterUpdateEventArgs());
          } 
        }

        #region IPropertyAdapter Members

        /// <summary>
        /// Event is fired when PropertyValue get changed.
        /// </summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
          add
          {
            m_PropertyChanged += value;
            // Subscribes once, on the first handler added; later handlers share the same
            // notification id.
            if ((m_NotificationId == NotificationId.InvalidId) && (m_MasterCopyNotificationService != null))
            { 
                            
              // Only link and unlink changes on this master copy trigger an update, because those
              // are what change the set of linked namespaces.
              m_NotificationId = m_MasterCopyNotificationService.SubscribeNotification(NotificationType.OnModelChanged,
                                                                                       ModelChangeTypes.Link |
                                                                                       ModelChangeTypes.Unlink,
                                                                                       m_CoreObject,
                                                                                       OnLinkChanged);

            }
           
          }
          remove
          {
            m_PropertyChanged -= value;
            // Unsubscribes once the last handler is removed. The id is reset so that a later add
            // subscribes again.
            if ((m_PropertyChanged == null) && (m_MasterCopyNotificationService != null))
            {
                m_MasterCopyNotificationService.UnsubscribeNotification(m_NotificationId);
                m_NotificationId = NotificationId.InvalidId;
            }
          }
        }
        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public object PropertyValue
        {
          get
          {
            return GetMasterCopyNamespaceValue();
          }
          set
          {
            // Always throws, since the property is read-only.
            SetValueWithoutCommand(value);
          }
        }

        /// <summary>
        /// Specifies if the properties is browsable or not.
        /// </summary>
        public bool Browsable
        {
          get
          {
            return true;
          }
        }

        /// <summary>
        /// Enables or disables, the value editor for the property.
        /// </summary>
        public bool Enable
        {
          get
          {
            return true;
          }
        }

        /// <summary>
        /// Gets typeconverter, for converting the string displayed in the property grid to the actual value and vice versa.
        /// </summary>
        public TypeConverter TypeConverter
        {
          get
          {
            return null;
          }
        }

        /// <summary>
        /// Gets typeeditor is used in the property grid for editing the value.
        /// </summary>
        public object TypeEditor
        {
          get
          {
            return null;
          }
        }

        /// <summary>
        /// If the property value is set to read only, interface returns true.
        /// </summary>
        public bool ReadOnly
        {
          get
          {
            return true;
          }
        }

        /// <summary>
        /// Name of the property.
        /// </summary>
        public string PropertyName
        {
          get
          {
            return "TypeInfo.NamespaceExtender";
          }
        }

        /// <summary>
        /// Owner of the current property.
        /// </summary>
        public object PropertyOwner
        {
          get
          {
            return m_CoreObject;
          }
        }
        public void SetValueWithoutCommand(object value)
        {
          throw new System.NotImplementedException("Mastercopy namespace is a read only.");
        }

        #endregion
        /// <summary>
        /// GetService returns IPropertyAdapter object
        /// </summary>
        /// <param name="serviceType">serviceType</param>
        public object GetService(Type serviceType)
        {
          if (serviceType == typeof(IPropertyAdapter))
          {
            return this;
          }

          return null;
        }

    /// <summary>
    /// Retrieves the delivering namespace of all linked program resources of a master copy.
    /// </summary>
    /// <returns>
    /// Namespaces of multiple delivering program resources</returns>
    private object GetMasterCopyNamespaceValue()
    {
      // A deleted master copy shows an empty namespace and no linked objects are queried.
      if (m_CoreObject.IsDeleted)
      {
        return string.Empty;
      }

      // Reversed links give the program elements that point at this master copy's visible parts.
      ICoreObjectCollection linkedObjects = m_CoreObject.GetLinkedObjects(CoreLibraryObject.VisibleParts,
        GetLinkedObjectsFlags.ReversedLink);

      if (linkedObjects != null && linkedObjects.Count != 0)
      {
        // A set collapses equal namespaces. For example, three linked blocks in namespace A give a
        // count of 1 and show A, while blocks in A and B give a count of 2.
        HashSet<string> namespaceHashSet = new HashSet<string>();

        foreach (ICoreObject linkedObject in linkedObjects)
        {
          if (linkedObject.GetObjectType().IsTypeOf(typeof(UnitData)))
          {
            ISplSwUnit deliverer = ((ICoreExtensionServiceFacade)CoreExtensionFacade.Instance).GetUnitService<ISplSwUnit>(linkedObject);
            // As in the other branch, a missing unit service or namespace counts as the empty
            // namespace.
            namespaceHashSet.Add(deliverer?.DefaultNamespace ?? string.Empty);
          }
          else
          {
            IIECPLObject deliverer = IecplUtilities.GetIECPLObject(linkedObject);
            INamespaceEntity namespaceEntity = deliverer?.GetService<INamespaceEntity>();
            // An element without a namespace counts as the empty namespace. Mixing it with a named
            // one therefore reports multiple namespaces.
            namespaceHashSet.Add(namespaceEntity?.Namespace ?? string.Empty);
          }
        }

        if (namespaceHashSet.Count > 1)
        {
          // This literal text is shown as the value, so any change alters what users see.
          return "multiple namespaces assigned";
        }

        if (namespaceHashSet.Count == 1)
        {
          return namespaceHashSet.ToPEList()[0];
        }
      }

      // Reached when there are no linked objects or none were collected.
      return string.Empty;
    }

    /// <summary>
    /// Gets notification service.
    /// </summary>
    /// <param name="workingContext">Working context.</param>
    /// <returns>Returns notification service object.</returns>
    private INotificationService GetNotificationBroker(IWorkingContext workingContext)
      {
        ICorePersistence persistence = ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<ICoreContext>(workingContext)?.Persistence;
        // Read-only persistence gets no notification service, so the adapter never subscribes.
        if (persistence != null && !persistence.IsReadOnly)
        {
          return persistence.GetService<INotificationService>();
        }
        return null;
      }

    /// <summary>
    ///   when property value get changed , this event is fired.
    /// </summary>
    private event EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;
    }

    #endregion
}
