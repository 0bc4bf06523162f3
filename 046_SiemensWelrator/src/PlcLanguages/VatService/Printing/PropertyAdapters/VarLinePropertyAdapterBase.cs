using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

namespace Siemens.Welrator.PlcLanguages.VatService.Printing.PropertyAdapters
{
	/// <summary>
	/// Base class for IProperty adapter for the type <see cref="IVarLinePrinting"/>.
	/// </summary>
	/// <remarks>
	/// Needed for the implementation of the report. Use as the base for the implementation of <br/>
	/// the property adapter for variable line properties.
	/// </remarks>
	internal abstract class VarLinePropertyAdapterBase : IPropertyAdapter, IServiceProvider, IErrorInfo, IPropertyValidateValue
	{
		private readonly IVarLinePrinting m_VarLinePrinting;
		private ErrorState m_ErrorState;
        /// <summary>
        /// Starts empty so the description is never null before the first validation.
        /// </summary>
        private string m_ErrorDescription = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="VarLinePropertyAdapterBase"/>
		/// class for the type <see cref="IVarLinePrinting"/>.
		/// </summary>
		/// <param name="varLinePrinting">IVarLinePrinting </param>
		protected VarLinePropertyAdapterBase(IVarLinePrinting varLinePrinting)
		{
			m_VarLinePrinting = varLinePrinting;
		}

		/// <summary>Gets the AttributeId</summary>
		protected abstract string AttributeId
		{
			get;
		}

		/// <summary>
        /// Gets the property value.
		/// </summary>
		/// <value>The property value.</value>
		protected abstract object PropertyValue
		{
			get;
		}

		/// <summary>
        /// Gets the instance of <see cref="IVarLinePrinting"/>.
		/// </summary>
		/// <value>IVarLinePrinting.</value>
		protected IVarLinePrinting VarLinePrinting
		{
			get { return m_VarLinePrinting; }
		}

		/// <summary>
        /// Gets or sets the property value.
		/// </summary>
		/// <value>The value.</value>
		object IPropertyAdapter.PropertyValue
		{
			get { return PropertyValue; }
			// Printing adapters are read-only. Every write path throws, which matches ReadOnly
			// returning true.
			set { throw new NotSupportedException("Setting the property value is not supported for printing."); }
		}

		/// <summary>
        /// Sets value without command.
		/// </summary>
		/// <param name="value">The value to set.</param>
		/// <exception cref="NotSupportedException">Setting the property value is not supported for printing.</exception>
		void IPropertyAdapter.SetValueWithoutCommand(object value)
		{
			throw new NotSupportedException("Setting the property value is not supported for printing.");
		}

		/// <summary>
		/// Gets the <see cref="TypeConverter"/>.
		/// </summary>
		/// <value>TypeConverter.</value>
		TypeConverter IPropertyAdapter.TypeConverter
		{
			get { return null; }
		}

		/// <summary>
		/// Gets the type editor.
		/// </summary>
		/// <value>The type editor.</value>
		object IPropertyAdapter.TypeEditor
		{
			get { return null; }
		}

		/// <summary>
		/// Gets a value indicating whether this object read only.
		/// </summary>
		/// <value>True if read only, false if not.</value>
		bool IPropertyAdapter.ReadOnly
		{
			get { return true; }
		}

		/// <summary>
		/// Gets a value indicating whether the information about the
		/// property should be shown in the property view.
		/// </summary>
		/// <value>True if browsable, false if not.</value>
		bool IPropertyAdapter.Browsable
		{
			get { return true; }
		}

		/// <summary>
		/// Gets a value indicating whether this IPropertyAdapter is enabled.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if enabled; otherwise, <c>false</c>.
		/// </value>
		public bool Enable
		{
			get { return true; }
		}

		/// <summary>
		/// Gets the name of the property.
		/// </summary>
		/// <value>The name of the property.</value>
		string IPropertyAdapter.PropertyName
		{
			// Builds the full name from the VarLine type name, for example "<VarLine full
			// name>.TagName", not the printing interface name.
			get { return typeof(VarLine).FullName + "." + AttributeId; }
		}

		/// <summary>
		/// Gets the property owner.
		/// </summary>
		/// <value>The property owner.</value>
		object IPropertyAdapter.PropertyOwner
		{
			get { return m_VarLinePrinting; }
		}

		/// <summary>
		/// Gets the type of the property.
		/// </summary>
		/// <value>The type of the property.</value>
		Type IPropertyAdapter.PropertyType
		{
			// Every adapter reports string as its type, whatever PropertyValue really returns.
			get { return typeof(string); }
		}

        /// <summary>
        /// Occurs if the property value got changed.
        /// </summary>
		event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
		{
			// Add and remove do nothing, so subscribers never get change notifications.
			add
			{ }
			remove { }
		}

		/// <summary>
		/// Gets the serivce <paramref name="serviceType"/>.
		/// </summary>
		/// <param name="serviceType">The type of serivce</param>
		/// <returns></returns>
		object IServiceProvider.GetService(Type serviceType)
		{
			// The same object serves as the adapter, the error info and the validator. Any other
			// service type gives null.
			if (serviceType == typeof(IPropertyAdapter))
			{
				return this;
			}
			if (serviceType == typeof(IErrorInfo))
			{
				return this;
			}
			if (serviceType == typeof(IPropertyValidateValue))
			{
				return this;
			}
			return null;
		}

        /// <summary>
        /// Gets or sets the error description.
        /// </summary>
        /// <value>The error description.</value>

        public string ErrorDescription
        {
            get
            {
                // Each read validates again, so the value reflects the current line state rather
                // than a stored result. A subclass that sets ErrorDescription or ErrorState
                // through these properties only uses the setter.
                ReValidateCurrentValue();
                return m_ErrorDescription;
            }
            set { m_ErrorDescription = value; }
        }

		/// <summary>
        /// Gets or sets the state of the error.
		/// </summary>
        /// <value>The state of the error.</value>
        public ErrorState ErrorState
        {
            get
            {
                ReValidateCurrentValue();
                return m_ErrorState;
            }
            set { m_ErrorState = value; }
        }

        /// <summary>
        /// Revalidates the current value.
		/// </summary>
		/// <returns></returns>
		protected abstract long ReValidateCurrentValue();

		/// <summary>
		/// Validates the value.
		/// </summary>
		/// <param name="inputValue">The input value.</param>
		/// <param name="typeContext">The type context.</param>
		/// <param name="cultureInfo">The culture info.</param>
		/// <param name="errorInfo">The error info.</param>
		/// <returns></returns>
		bool IPropertyValidateValue.ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
		{
			// All four arguments must be non-null. The input value itself is never checked and the
			// result is always true; only the error info gets filled in.
			if (inputValue == null)
			{
				throw new ArgumentNullException("inputValue");
			}
			if (typeContext == null)
			{
				throw new ArgumentNullException("typeContext");
			}
			if (cultureInfo == null)
			{
				throw new ArgumentNullException("cultureInfo");
			}
			if (errorInfo == null)
			{
				throw new ArgumentNullException("errorInfo");
			}
			ReValidateCurrentValue(errorInfo);
			return true;
		}

        /// <summary>
        /// Revalidates the current value.
		/// </summary>
		/// <param name="errorInfo">The error info.</param>
		private void ReValidateCurrentValue(IErrorInfo errorInfo)
		{
			// Runs the validation, then copies the result. Each getter used here validates yet
			// again.
			ReValidateCurrentValue();
			errorInfo.ErrorState = ErrorState;
			errorInfo.ErrorDescription = ErrorDescription;
		}
	}
}
