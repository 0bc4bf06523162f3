/*
 * Common base for the new-symbol property adapters. Subclasses supply a name, a read-only flag, a
 * typed value and optional validation, and this class exposes them through IPropertyAdapter with
 * the matching TypeConverterBase. Each adapter also acts as its own IErrorInfo, so validation
 * results written into it travel with every PropertyChanged event. GetService returns the adapter
 * itself for the adapter, error and validation interfaces.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;

using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Interfaces;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.DataBinding
{
	internal abstract class PropertyAdapterBase<T> : IPropertyAdapterRaiseEvent, IPropertyAdapter, IServiceProvider, IPropertyValidateValue, IErrorInfo
	{
		private readonly NewSymbolObject m_NewSymbolObject;
		private readonly TypeConverterBase<T> m_TypeConverter;
		private string m_ErrorDescription;
		private ErrorState m_ErrorState;

		#region Events

		/// <summary>
		/// Kept private so the explicit add and remove accessors below can track when the first
		/// subscriber arrives and when the last one leaves.
		/// </summary>
		private event EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;
		
		#endregion

		#region Properties

		protected NewSymbolObject NewSymbolObject
		{ get { return m_NewSymbolObject; } }

		#endregion

		#region Abstract

		protected abstract string Name { get; }
		protected abstract bool ReadOnly { get; }
		protected abstract T Value { get; set; }

		#endregion

		#region Virtuals

		protected virtual void ValidateValue(T value, IErrorInfo errorInfo)
		{}

		#endregion

		#region Construction

		protected PropertyAdapterBase(NewSymbolObject newSymbolObject, TypeConverterBase<T> typeConverter)
		{
			m_NewSymbolObject = newSymbolObject;
			m_TypeConverter = typeConverter;
        }

		#endregion

        #region IPropertyAdapter

        bool IPropertyAdapter.Browsable
		{
			get { return true; }
		}

		bool IPropertyAdapter.Enable
		{
			get { return true; }
		}

		event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
		{
			add
			{
				// Registration with NewSymbolObject happens only for the first subscriber, so it
				// is done once however many handlers attach.
				if (m_PropertyChanged == null)
				{
					NewSymbolObject.RegisterDataBindingEvent();
				}

				m_PropertyChanged += value;
			}
			remove
			{
				if (m_PropertyChanged != null)
				{
					m_PropertyChanged -= value;
					// Unregistration happens only when the last handler is removed, matching the
					// single registration in add.
					if (m_PropertyChanged == null)
					{
						NewSymbolObject.UnregiserDataBindingEvent();
					}
				}
			}
		}

		string IPropertyAdapter.PropertyName
		{
			// For the data type adapter this gives the full name of NewSymbolObject followed by
			// ".Datatype".
			get { return string.Format("{0}.{1}", typeof(NewSymbolObject).FullName, Name); }
		}

		object IPropertyAdapter.PropertyOwner
		{
			get { return this.NewSymbolObject; }
		}

		Type IPropertyAdapter.PropertyType
		{
			get { return typeof(T); }
		}

		TypeConverter IPropertyAdapter.TypeConverter
		{
			get { return m_TypeConverter; }
		}

		object IPropertyAdapter.PropertyValue
		{
			get { return Value; }
			// A value that is not of type T fails the cast with an InvalidCastException before the
			// subclass setter runs.
			set { Value = (T)value; }
		}

		bool IPropertyAdapter.ReadOnly
		{
			get { return ReadOnly; }
		}

		void IPropertyAdapter.SetValueWithoutCommand(object value)
		{
			Value = (T)value;
		}

		object IPropertyAdapter.TypeEditor
		{
			get { return TypeDescriptor.GetEditor(typeof(T), typeof(UITypeEditor)); }
		}

		#endregion

		#region IPropertyAdapterRaiseEvent

		void IPropertyAdapterRaiseEvent.RaisePropertyChanged()
		{
			var eh = m_PropertyChanged;
			if (eh != null)
			{
				eh(this, new PropertyAdapterUpdateEventArgs { ErrorInfo = this });
			}
		}

		#endregion

		#region IPropertyValidateValue

		bool IPropertyValidateValue.ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
		{
			// Returns false without validating when the input is null, errorInfo is missing, or
			// the value is of another type. A result of true only means the subclass check ran;
			// the verdict is in errorInfo.ErrorState.
			if (inputValue == null) return false;
			if (errorInfo == null) return false;
			if (!(inputValue is T)) return false;

			ValidateValue((T)inputValue, errorInfo);
			return true;
		}

		#endregion

		#region IServiceProvider

		object IServiceProvider.GetService(Type serviceType)
		{
			if (serviceType == typeof(IPropertyAdapter))
				return this;
			if (serviceType == typeof(IErrorInfo))
				return this;
			if (serviceType == typeof(IPropertyValidateValue))
				return this;

			return null;
		}

		#endregion

		#region IErrorInfo Member

		string IErrorInfo.ErrorDescription
		{
			get { return m_ErrorDescription; }
			set { m_ErrorDescription = value; }
		}

		ErrorState IErrorInfo.ErrorState
		{
			get { return m_ErrorState; }
			set { m_ErrorState = value; }
		}

		#endregion
	}
}
