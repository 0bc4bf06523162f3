/*
 * Base class for property-grid adapters that expose communication settings of an F-CPU. The
 * constructor subscribes to the CPU program settings' SafetySystemVersionChanged event, and
 * Dispose removes that subscription before calling the OnDispose hook, so subclasses can release
 * their own resources. A version change raises PropertyChanged with reason All, so bound views
 * re-read every value, including ReadOnly and Enable, which depend on whether the CPU supports
 * F-communication. Subclasses supply PropertyValue and may override ReadOnly, TypeConverter and
 * GetService.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.UI.PropertyAdapter
{
	internal abstract class CommunicationAdapterBase : IPropertyAdapter, IServiceProvider, IDisposable
	{
		#region IPropertyAdapter Members
		public abstract object PropertyValue { get; set; }

		#endregion

		/// <summary>
		/// propertyType is stored without a check. The event subscription keeps this adapter
		/// referenced from the CPU settings until Dispose is called.
		/// </summary>
		protected CommunicationAdapterBase(Type propertyType, string propertyName, IFCpu fCpu)
		{
			if ( null == propertyName )
				throw new ArgumentNullException("propertyName");

			if ( null == fCpu )
				throw new ArgumentNullException("fCpu");

			m_FCpu = fCpu;
			m_FCpu.FProgramSettings.SafetySystemVersionChanged += OnSafetySystemVersionChanged;

			PropertyType = propertyType;
			PropertyName = propertyName;
		}

		public void Dispose()
		{
			// Unsubscribes before OnDispose runs, so no version event reaches a subclass that is
			// already releasing its state.
			m_FCpu.FProgramSettings.SafetySystemVersionChanged -= OnSafetySystemVersionChanged;
			OnDispose();
			GC.SuppressFinalize(this);
		}

		protected virtual void OnDispose()
		{
		}


		#region IPropertyAdapter Members

		public bool Browsable
		{
			get { return true; }
		}

		public bool Enable
		{
			get { return !ReadOnly; }
		}

		public string PropertyName { get; }

		public object PropertyOwner
		{
			get { return null; }
		}

		public Type PropertyType { get; }

		public virtual bool ReadOnly
		{
			// Rechecked on every read. That lets a safety-system version change, announced through
			// OnSafetySystemVersionChanged, flip the editability.
			get { return !m_FCpu.FProgramSettings.FeatureIsSupported(SafetyFeature.FCommunication); }
		}

		public virtual TypeConverter TypeConverter
		{
			get { return null; }
		}

		public object TypeEditor
		{
			get { return null; }
		}

		public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

		/// <summary>
		/// Always throws. Values can only be changed through PropertyValue.
		/// </summary>
		public void SetValueWithoutCommand(object value)
		{
			throw new NotSupportedException();
		}

		#endregion

		#region IServiceProvider Members

		public virtual object GetService(Type serviceType)
		{
			if (serviceType == typeof(IPropertyAdapter))
				return this;
			return null;
		}

		#endregion


		/// <summary>
		/// Does nothing when no handler is attached.
		/// </summary>
		protected void OnPropertyChanged(PropertyAdapterUpdateEventArgs e)
		{
			if ( PropertyChanged != null )
				PropertyChanged(this, e);
		}

		/// <summary>
		/// Helper for subclasses. It throws an InvalidOperationException whose message contains
		/// PropertyName.
		/// </summary>
		protected void PropertyValueSetNotAllowed()
		{
			throw new InvalidOperationException("This property " + PropertyName + " is readonly");
		}

		private readonly IFCpu m_FCpu;

		#region EventHandlers

		private void OnSafetySystemVersionChanged(object sender, EventArgs eventArgs)
		{
			// Reason All asks listeners to refresh every aspect of the property, not only its
			// value.
			OnPropertyChanged(new PropertyAdapterUpdateEventArgs() { PropertyChangedReason = PropertyChangedReason.All });
		}
		#endregion
	}
}
