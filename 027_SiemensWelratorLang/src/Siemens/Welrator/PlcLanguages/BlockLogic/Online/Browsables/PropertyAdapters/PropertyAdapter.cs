/*
 * Read-only property adapter that wraps one fixed value for a browsable owner; the value's runtime
 * type drives the reported property type, type converter and editor.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Globalization;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Browsables.PropertyAdapters;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.Browsables.PropertyAdapters
{
	[ExcludeFromCodeCoverage]
	internal class PropertyAdapter : IPropertyAdapter, IServiceProvider, IPropertyValidateValue
	{
		private readonly object m_PropertyValue;
		private readonly IBrowsable m_Owner;
		private readonly string m_PropertyName;

		public PropertyAdapter(IBrowsable owner, string propertyName, object propertyValue)
		{
			m_Owner = owner;
			m_PropertyName = propertyName;
			// Null is rejected here, which is why the tag browsables substitute empty strings for
			// missing text values.
			m_PropertyValue = propertyValue ?? throw new ArgumentNullException(nameof(propertyValue));
		}

		#region IPropertyAdapter Members

		public virtual object PropertyValue
		{
			get => m_PropertyValue;
			// Any write attempt, through this setter or SetValueWithoutCommand, throws
			// InvalidOperationException, matching ReadOnly being true.
			set => throw new InvalidOperationException("This property is read only.");
		}

		public virtual void SetValueWithoutCommand(object value)
		{
			throw new InvalidOperationException("This property is read only.");
		}

		public virtual TypeConverter TypeConverter => TypeDescriptor.GetConverter(PropertyType);

		public virtual object TypeEditor => TypeDescriptor.GetEditor(PropertyType, typeof(UITypeEditor));

		public virtual bool ReadOnly => true;

		public virtual bool Browsable => true;

		public virtual bool Enable => true;

		public virtual string PropertyName => m_PropertyName;

		public virtual object PropertyOwner => m_Owner;

		/// <summary>
		/// Derived from the stored value: a bool value gives typeof(bool), so TypeConverter and
		/// TypeEditor are the ones registered for bool.
		/// </summary>
		public virtual Type PropertyType => m_PropertyValue.GetType();

		public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

		protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
		}

		#endregion

		#region IServiceProvider Members

		/// <summary>
		/// Only IPropertyValidateValue is served, returning this adapter itself, whose
		/// ValidateValue returns true for every input.
		/// </summary>
		public virtual object GetService(Type serviceType)
		{
			if (serviceType == typeof(IPropertyValidateValue))
			{
				return this;
			}

			return null;
		}

		#endregion

		#region IPropertyValidateValue Members

		public virtual bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo,
			IErrorInfo errorInfo)
		{
			return true;
		}

		#endregion
	}
}
