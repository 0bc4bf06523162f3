using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;


namespace Siemens.TechTrace.Editor.Common._Helper
{
	/// <summary>
	/// Helper class for property editors
	/// </summary>
    internal class PropertyHelper : IPropertyHelper
    {
        private static IPropertyHelper s_Instance;

        private readonly IPersistenceHelper m_PersistenceHelper;

        /// <summary>
        /// Ctor
        /// </summary>
        private PropertyHelper()
        {
            m_PersistenceHelper = PersistenceHelper.Instance;
        }

		/// <summary>
		/// Singleton with lazy-loading
		/// </summary>
		public static IPropertyHelper Instance
		{
			// Lazy creation is not locked, so the first calls from two threads could each build an
			// instance.
			get { return s_Instance ?? (s_Instance = new PropertyHelper()); }
		}

        /// <summary>
        /// attach property changed event for specified propertyName and propertyAdapterDictionary
        /// </summary>
		/// <param name="propertyAdapterDictionary">Collection of attached property adapters</param>
        /// <param name="propertyContainer">The property container that contains the registered property</param>
        /// <param name="propertyName">The name of the registered property</param>
        /// <param name="eventHandler">Event handler (that uses the value object)</param>
        public void AttachPropertyChangedEvent(IDictionary<IPropertyAdapter, System.EventHandler<PropertyAdapterUpdateEventArgs>> propertyAdapterDictionary,
            IPropertyContainer propertyContainer, string propertyName, System.EventHandler<PropertyAdapterUpdateEventArgs> eventHandler)
        {
            IPropertyAdapter dummyPropertyAdapter;
            AttachPropertyChangedEvent(propertyAdapterDictionary, propertyContainer, propertyName, eventHandler, out dummyPropertyAdapter);
        }

        /// <summary>
        /// attach property changed event for specified propertyName and propertyAdapterDictionary
        /// </summary>
        /// <param name="propertyAdapterDictionary">Collection of attached property adapters</param>
        /// <param name="propertyContainer">The property container that contains the registered property</param>
        /// <param name="propertyName">The name of the registered property</param>
        /// <param name="eventHandler">Event handler (that uses the value object)</param>
        /// <param name="propertyAdapter">The corresponding property adapter</param>
        public void AttachPropertyChangedEvent(IDictionary<IPropertyAdapter, System.EventHandler<PropertyAdapterUpdateEventArgs>> propertyAdapterDictionary,
                                               IPropertyContainer propertyContainer, string propertyName, System.EventHandler<PropertyAdapterUpdateEventArgs> eventHandler, out IPropertyAdapter propertyAdapter)

        {
            // Only the dictionary is checked here; a null container throws in the overload called
            // next.
            ExceptionHelper.ThrowIfNull(propertyAdapterDictionary, "propertyAdapterDictionary");
            AttachPropertyChangedEvent(propertyContainer, propertyName, eventHandler, out propertyAdapter);
            // The adapter is subscribed even when it is already a key; further handlers are
            // combined with the recorded one so detaching through the dictionary removes them all.
            System.EventHandler<PropertyAdapterUpdateEventArgs> existingHandler;
            if (propertyAdapter != null)
                propertyAdapterDictionary[propertyAdapter] = propertyAdapterDictionary.TryGetValue(propertyAdapter, out existingHandler) ? existingHandler + eventHandler : eventHandler;
        }

        /// <summary>
        /// Attach property changed event 
        /// </summary>
        /// <param name="propertyAdapter">property adapter</param>
        /// <param name="handler">event handler</param>
        public void AttachPropertyChangedEvent(IPropertyAdapter propertyAdapter, System.EventHandler<PropertyAdapterUpdateEventArgs> handler)
        {
            // A null adapter, as returned for an unknown property name, is silently ignored.
            if (propertyAdapter != null)
                propertyAdapter.PropertyChanged += handler;
        }

        /// <summary>
        /// attach property changed event for specified propertyName and propertyAdapterDictionary
        /// </summary>
        /// <param name="propertyAdapterDictionary">Collection of attached property adapters</param>
        /// <param name="propertyContainer">The property container that contains the registered property</param>
        /// <param name="propertyName">The name of the registered property</param>
        /// <param name="eventHandler">Event handler (that uses the value object)</param>
        public void AttachPropertyChangedEvent(IDictionary<string, IPropertyAdapter> propertyAdapterDictionary,
            IPropertyContainer propertyContainer, string propertyName, System.EventHandler<PropertyAdapterUpdateEventArgs> eventHandler)
        {
            // Checked again in the overload called below, so a null argument throws before any
            // lookup.
            ExceptionHelper.ThrowIfNull(propertyAdapterDictionary, "propertyAdapterDictionary");
            IPropertyAdapter dummyPropertyAdapter;
            AttachPropertyChangedEvent(propertyAdapterDictionary, propertyContainer, propertyName, eventHandler, out dummyPropertyAdapter);
        }


        /// <summary>
        /// attach property changed event for specified propertyName and propertyAdapterDictionary
        /// </summary>
        /// <param name="propertyAdapterDictionary">Collection of attached property adapters</param>
        /// <param name="propertyContainer">The property container that contains the registered property</param>
        /// <param name="propertyName">The name of the registered property</param>
        /// <param name="eventHandler">Event handler (that uses the value object)</param>
        /// <param name="propertyAdapter">The corresponding property adapter</param>
        public void AttachPropertyChangedEvent(IDictionary<string, IPropertyAdapter> propertyAdapterDictionary,
            IPropertyContainer propertyContainer, string propertyName, System.EventHandler<PropertyAdapterUpdateEventArgs> eventHandler, out IPropertyAdapter propertyAdapter)
        {
            ExceptionHelper.ThrowIfNull(propertyAdapterDictionary, "propertyAdapterDictionary");
            AttachPropertyChangedEvent(propertyContainer, propertyName, eventHandler, out propertyAdapter);
            // Dictionary.Add throws on a name already present, after the handler has been
            // attached; callers must not attach the same property name twice into one dictionary.
            if (propertyAdapter != null)
                propertyAdapterDictionary.Add(propertyName, propertyAdapter);
        }

        /// <summary>
        /// attach property changed event for specified propertyName and propertyAdapterDictionary
        /// </summary>
        /// <param name="propertyContainer">The property container that contains the registered property</param>
        /// <param name="propertyName">The name of the registered property</param>
        /// <param name="handler">Event handler (that uses the value object)</param>
        /// <param name="propertyAdapter">The corresponding property adapter</param>
        public void AttachPropertyChangedEvent(IPropertyContainer propertyContainer,
            string propertyName, System.EventHandler<PropertyAdapterUpdateEventArgs> handler, out IPropertyAdapter propertyAdapter)
        {
            // Unlike the collection class, this overload throws on a null container instead of
            // returning a null adapter.
            ExceptionHelper.ThrowIfNull(propertyContainer, "propertyContainer");
            propertyAdapter = null;
            // The adapter may be null when the container has no such property; the next call then
            // does nothing.
            propertyAdapter = propertyContainer[propertyName];
            AttachPropertyChangedEvent(propertyAdapter, handler);
        }

		
		/// <summary>
		/// Copies all specified properties from the source property container to the target property container
		/// </summary>
		/// <param name="sourcePropertyContainer">Source property container</param>
		/// <param name="targetPropertyContainer">Target property container</param>
		/// <param name="propertyNames">Names of all properties which shall be copied</param>
		public void CopyProperties(IPropertyContainer sourcePropertyContainer, IPropertyContainer targetPropertyContainer, IEnumerable<string> propertyNames)
		{
			// A null name list copies nothing; each name is copied independently, so missing
			// properties on either side are skipped.
			if (propertyNames != null)
			{
				foreach (string propertyName in propertyNames)
				{
					CopyProperty(sourcePropertyContainer, targetPropertyContainer, propertyName);
				}
			}
		}

        /// <summary>
        /// copy individual property from the source property container to the target property container
        /// </summary>
        /// <param name="sourcePropertyContainer">Source property container</param>
        /// <param name="targetPropertyContainer">Target property container</param>
        /// <param name="propertyName">Names of each individual property to be copied</param>
        public void CopyProperty(IPropertyContainer sourcePropertyContainer, IPropertyContainer targetPropertyContainer, string propertyName)
        {
            // Any null argument or a property missing on either container makes this a silent
            // no-op.
            if ((null != sourcePropertyContainer) && (null != targetPropertyContainer) && (null != propertyName))
            {
                IPropertyAdapter sourceProperty = sourcePropertyContainer[propertyName];
                if (sourceProperty != null)
                {
                    IPropertyAdapter targetProperty = targetPropertyContainer[propertyName];
                    if (targetProperty != null)
                        targetProperty.SetValueWithoutCommand(sourceProperty.PropertyValue);
                }
            }
        }

        /// <summary>
        /// detach all changed events for all property adapters in property adapter dictionary
        /// </summary>
        /// <param name="propertyAdapterDictionary">Dictionary of IPropertyAdapter and EventHandler</param>
        public void DetachAllPropertyChangedEvents(IDictionary<IPropertyAdapter, System.EventHandler<PropertyAdapterUpdateEventArgs>> propertyAdapterDictionary)
        {
            if (propertyAdapterDictionary != null)
            {
                foreach (var element in propertyAdapterDictionary)
                {
                    if (element.Value == null)
                    {
                        DetachPropertyChangedEvent(element.Key, element.Value);
                        continue;
                    }
                    foreach (System.Delegate handler in element.Value.GetInvocationList())
                    {
                        DetachPropertyChangedEvent(element.Key, (System.EventHandler<PropertyAdapterUpdateEventArgs>)handler);
                    }
                }
                // Cleared after detaching so the dictionary cannot be used to detach the same
                // handlers a second time.
                propertyAdapterDictionary.Clear();
            }
        }

        /// <summary>
        /// Detach property changed event for specified property name and remove from property adapter dictionary
        /// </summary>
        /// <param name="propertyAdapterDictionary">Dictionary of IPropertyAdapter and EventHandler</param>
        /// <param name="propertyName">Name of the property</param>
        /// <param name="eventHandler">Event handler (that uses the value object)</param>
        public void DetachPropertyChangedEvent(IDictionary<string, IPropertyAdapter> propertyAdapterDictionary,
            string propertyName, System.EventHandler<PropertyAdapterUpdateEventArgs> eventHandler)
        {
            ExceptionHelper.ThrowIfNull(propertyAdapterDictionary, @"propertyAdapterDictionary");
            IPropertyAdapter dummyPropertyAdapter;
            // An unknown name is ignored; the handler is detached before the entry is removed.
            if (propertyAdapterDictionary.TryGetValue(propertyName, out dummyPropertyAdapter))
            {
                DetachPropertyChangedEvent(dummyPropertyAdapter, eventHandler);
                propertyAdapterDictionary.Remove(propertyName);
            }
        }

        /// <summary>
        /// Detach event handler for specified property adapter
        /// </summary>
        /// <param name="propertyAdapter">property adapter</param>
        /// <param name="eventHandler">event handler</param>
        public void DetachPropertyChangedEvent(IPropertyAdapter propertyAdapter, System.EventHandler<PropertyAdapterUpdateEventArgs> eventHandler)
        {
            if (propertyAdapter != null)
                propertyAdapter.PropertyChanged -= eventHandler;
        }

		/// <summary>
        /// Get owner from IPropertyAdapter in event handler
		/// </summary>
		/// <typeparam name="T">type of owner</typeparam>
		/// <param name="sender">Sender object</param>
		/// <returns>Returns null if owner is not correct</returns>
		public T GetOwnerOfAdapter<T>(object sender) where T : class
		{
			var result = default(T);
			var adapter = sender as IPropertyAdapter;
			if (null != adapter)
			{
				// A sender that is not an adapter, or an owner of another type, leaves result null
				// and makes the next line throw instead of returning null.
				result = adapter.PropertyOwner as T;
			}
			ExceptionHelper.ThrowIfNull(result, string.Format("Owner is not type of {0}!", typeof(T)));
			return result;
		}
        
        /// <summary>
        /// Write property
        /// </summary>
        /// <param name="propertyContainer">property container</param>
        /// <param name="propertyName">property name</param>
        /// <param name="propertyValue">property value</param>
        /// <param name="workingContext">working context</param>
        /// <param name="isBuffered"> </param>
        public void WriteProperty(IPropertyContainer propertyContainer, string propertyName, object propertyValue, IWorkingContext workingContext, bool isBuffered = false)
        {
            var property = propertyContainer != null ? propertyContainer[propertyName] : null;
            // The value must be non-null and either exactly the property's type or assignable to
            // it; otherwise nothing is written and no error is raised.
            if (property != null && propertyValue != null && (property.PropertyType == propertyValue.GetType() || property.PropertyType.IsInstanceOfType(propertyValue)))
            {
                // Buffered writes bypass the write-permission check and the command path entirely.
                if (isBuffered)
                {
                    property.SetValueWithoutCommand(propertyValue);
                }
                else if (m_PersistenceHelper.CanWrite(workingContext, true))
                {
                    property.PropertyValue = propertyValue;
                }
            }
        }
    }
}
