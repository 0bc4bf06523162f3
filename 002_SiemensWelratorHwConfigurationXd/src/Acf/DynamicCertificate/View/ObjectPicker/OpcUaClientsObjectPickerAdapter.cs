/*
 * Binds the object picker's selection to a property adapter. The value is an IBrowsable, the
 * editor is the picker's UI type editor, and the display text comes from
 * OpcUaClientObjectPickerTypeConverter. The value is copied into the picker state's LastSelection
 * whenever it changes, and loaded back from it whenever a context is assigned through the
 * property. Setting a value raises PropertyChanged only when it differs by reference.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Events;
using Siemens.Automation.FrameApplication.ObjectPicker;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.ObjectPicker
{
	internal class OpcUaClientsObjectPickerAdapter : IPropertyAdapter, IServiceProvider
	{
		private IObjectPickerContext m_ObjectPickerContext;
		private object m_PropertyValue;
		private EventMulticaster m_PropertyChanged;

		public IObjectPickerContext ObjectPickerContext
		{
			get => m_ObjectPickerContext;
			// A context with state loads its last selection here without raising PropertyChanged.
			set
			{
				m_ObjectPickerContext = value;
				if (m_ObjectPickerContext?.ObjectPickerState != null)
				{
					m_PropertyValue = m_ObjectPickerContext.ObjectPickerState.LastSelection;
				}
			}
		}

		public OpcUaClientsObjectPickerAdapter(string propertyName, IObjectPickerContext objectPickerContext)
		{
			PropertyName = propertyName;
			// The field is set directly, so the constructor doesn't load LastSelection; only the
			// property setter does.
			m_ObjectPickerContext = objectPickerContext;
			TypeConverter = new OpcUaClientObjectPickerTypeConverter();
		}
	 
		/// <summary>
		/// Only IObjectPickerContext is served, and any other service type yields null.
		/// </summary>
		public object GetService(Type serviceType)
		{
			if (serviceType == typeof(IObjectPickerContext))
				return ObjectPickerContext;
			else
				return null;
		}

		public void SetValueWithoutCommand(object value)
		{
			// Reference comparison, so an equal but distinct object still counts as a change and
			// fires the event.
			if (m_PropertyValue == value)
				return;
			m_PropertyValue = value;
			if (ObjectPickerContext?.ObjectPickerState != null)
			{
				// A value that isn't an IBrowsable is stored as null in LastSelection.
				ObjectPickerContext.ObjectPickerState.LastSelection = value as IBrowsable;
			}
			FirePropertyChanged();
		}

		public object PropertyValue
		{
			get => m_PropertyValue;
			set => SetValueWithoutCommand(value);
		}

		public TypeConverter TypeConverter { get; }

		public object TypeEditor
		{
			// Without a context there is no editor, and each read builds a new editor.
			get
			{
				if (ObjectPickerContext == null)
					return null;
				return new ObjectPickerUITypeEditor();
			}
		}

		public bool ReadOnly { get; set; }

		public bool Browsable
		{
			get { return true; }
		}

		public bool Enable
		{
			get { return true; }
		}

		public string PropertyName { get; }

		public object PropertyOwner
		{
			get { return null; }
		}

		public Type PropertyType
		{
			get { return typeof(IBrowsable); }
		}

		/// <summary>
		/// The multicaster is created on the first subscription, so removing a handler before any
		/// has been added does nothing.
		/// </summary>
		public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
		{
			add
			{
				if (m_PropertyChanged == null)
				{
					m_PropertyChanged = new EventMulticaster("PropertyChanged");
				}
				m_PropertyChanged.AddListener((Delegate)value);
			}
			remove
			{
				if (m_PropertyChanged == null)
				{
					return;
				}
				m_PropertyChanged.RemoveListener((Delegate)value);
			}
		}

		private void FirePropertyChanged()
		{
			// Does nothing while there are no subscribers.
			m_PropertyChanged?.Invoke(this, new PropertyAdapterUpdateEventArgs());
		}
	}
}
