/*
 * Exposes one project option as a property adapter. Reads go straight to the option, while writes
 * through PropertyValue go to the command processor as a set-property command that targets this
 * adapter. SetValueWithoutCommand writes the option directly. The type converter and editor are
 * looked up from the option's type. Validation rejects null, and for the option named
 * ...VirtualPlcSupported it logs a feedback warning when the value is true.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Infrastructure.DOLInternal.ProjectOptions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Infrastructure.UI.ProjectOptions
{
	internal class PropertyAdapterProjectOptions<T> : IPropertyAdapter, IServiceProvider, IPropertyValidateValue
	{
		#region Component Overrides

		event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
		{
			add
			{
				// Adds a handler only if it is not already in the invocation list, so subscribing
				// the same delegate twice registers it once and one removal detaches it.
				if (m_PropertyChangedEvent == null || Array.IndexOf(m_PropertyChangedEvent.GetInvocationList(), value) < 0)
				{
					m_PropertyChangedEvent += value;
				}
			}

			remove
			{
				if (m_PropertyChangedEvent != null)
				{
					m_PropertyChangedEvent -= value;
				}
			}
		}

		string IPropertyAdapter.PropertyName => m_ProjectOption.Name;

		/// <summary>
		/// No owner object is reported; the value is read from and written to the option itself.
		/// </summary>
		object IPropertyAdapter.PropertyOwner => null;

		Type IPropertyAdapter.PropertyType => m_ProjectOption.Type;

		bool IPropertyAdapter.Browsable => true;
		bool IPropertyAdapter.Enable => true;
		bool IPropertyAdapter.ReadOnly => m_ProjectOption.IsReadOnly();

		#endregion

		#region PropertyChanged

		private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChangedEvent;

		#endregion

		private readonly IProjectOption<T> m_ProjectOption;
		private readonly ICommandProcessor m_CommandProcessor;
		private readonly IWorkingContext m_WorkingContext;

		#region C'tor/D'tor

		public PropertyAdapterProjectOptions(
			IProjectOption<T> projectOption,
			ICommandProcessor commandProcessor,
			IWorkingContext workingContext)
		{
			m_ProjectOption = projectOption ?? throw new ArgumentNullException(nameof(projectOption));
			m_CommandProcessor = commandProcessor ?? throw new ArgumentNullException(nameof(commandProcessor));
			m_WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
		}

		#endregion

		//////////////////////////////////////////////////////////////////////////
		// Aspect: Preferences support

		#region Aspect: Preferences

		object IServiceProvider.GetService(Type serviceType)
		{
			// Only the adapter and validation interfaces are served, both by this instance; any
			// other requested type gives null.
			if (serviceType == typeof(IPropertyAdapter) ||
				serviceType == typeof(IPropertyValidateValue))
			{
				return this;
			}

			return null;
		}

		object IPropertyAdapter.PropertyValue
		{
			get
			{
				return GetPropertyValue();
			}

			set
			{
				SetPropertyValue(value);
			}
		}

		void IPropertyAdapter.SetValueWithoutCommand(object value)
		{
			// The cast throws InvalidCastException when the value is not a T, and also when it is
			// null and T is a value type.
			m_ProjectOption.SetValue((T)value);
		}

		#endregion

		#region Aspect: ITypeDescriptorContext

		TypeConverter IPropertyAdapter.TypeConverter => TypeDescriptor.GetConverter(((IPropertyAdapter) this).PropertyType);

		object IPropertyAdapter.TypeEditor => TypeDescriptor.GetEditor(
			((IPropertyAdapter) this).PropertyType,
			typeof(UITypeEditor));

		#endregion

		private void SetPropertyValue(object value)
		{
			// Hands the adapter itself and the new value to the command processor instead of
			// setting the option here.
			m_CommandProcessor.ExecuteSetPropertyCommand((IPropertyAdapter) this, value);
		}

		private T GetPropertyValue()
		{
			return m_ProjectOption.GetValue();
		}

		#region Implementation of IPropertyValidateValue
		bool IPropertyValidateValue.ValidateValue(object inputValue,
													ITypeDescriptorContext typeContext,
													System.Globalization.CultureInfo cultureInfo,
													IErrorInfo errorInfo)
		{
			// Null input is rejected before any cast can run on it.
			if (inputValue == null)
			{
				return false;
			}

			// Show warning, if VirtualPlc is activated
			if (!this.m_ProjectOption.Name.Equals("Siemens.Simatic.Lang.Infrastructure.ProjectOptions.VirtualPlcSupported"))
				return true;

			// Only the ...VirtualPlcSupported option gets this far. Its value is cast to bool, and
			// the warning is logged only when the value is true.
			if ((bool)inputValue)
			{
				var feedService = this.m_WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.FeedbackService") as IFeedbackService;
				if (feedService != null)
				{
					var context = feedService.DefaultContext;
					// The shared default context's title is swapped to the warning title for the
					// one Log call and then restored, so later messages on that context keep their
					// earlier title.
					var oldTitle = context.TitleMultiLanguageString;
					var warnTitle = new MultiLanguageString("EnableVirtualPlcSupportWarningTitle", "Siemens.Simatic.Lang.BlockLogic.dll", "Siemens.Simatic.PlcLanguages.BlockLogic.FeedbackBlocklogic");
					context.TitleMultiLanguageString = warnTitle;
					context.Log("FeedbackBlocklogic", "EnableVirtualPlcSupportWarning", DisplayStrategy.ToCentralizedFeedback, null);
					context.TitleMultiLanguageString = oldTitle;
				}
			}

			// Returns true whether or not the warning was shown, so the warning never blocks the
			// value.
			return true;
		}
		#endregion
	}
}
