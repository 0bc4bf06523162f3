using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Editors.WelratorLibrary;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
	/// Adapter for the retain-enabled flag of the extension memory; it also reports whether the
	/// flag is at its default.
	/// </summary>
	internal sealed class ExtMemRetainEnabled : 
		ExtMemAdapterBase
		, IPropertyDefaultValue
	{
		#region Fields

		/// <summary>
		/// field for easy access to the adapter of the IsActivated property
		/// </summary>
		IPropertyAdapter _isActivatedPropertyAdapter;

		#endregion

		#region constructor

		[SuppressMessage(
			"Microsoft.Design",
			"CA1062:Validate arguments of public methods",
			MessageId = "3",
			Justification = "Only internal usage so no check for null is required."),
		SuppressMessage(
			"Microsoft.Design",
			"CA1062:Validate arguments of public methods",
			MessageId = "0",
			Justification = "No check for null needed, because value is only passed to the base constructor.")]
		public ExtMemRetainEnabled(ICoreObject propertyOwner) :
			base(propertyOwner, "PlcLanguages.BlockLogic.Block.RetainEnabled", typeof(Boolean), "HeadingExtMemRetainEnabled")
		{
		}

		#endregion

		/// <summary>
		/// Private property for easier access to the IsActivated property.
		/// </summary>
		IPropertyAdapter IsActivatedPropertyAdapter
		{
			get
			{
				if (this._isActivatedPropertyAdapter == null)
				{
					IServiceProvider ownerAsISerProvider = this.PropertyOwner as IServiceProvider;
					if (ownerAsISerProvider != null)
					{
						IPropertyContainer container = ownerAsISerProvider.GetService(typeof(IPropertyContainer)) as IPropertyContainer;
						if (container != null)
							this._isActivatedPropertyAdapter = container["PlcLanguages.BlockLogic.Block.IsActivated"];
					}
				}
				return this._isActivatedPropertyAdapter;
			}
		}

		#region private helper methods

		public override object PropertyValue
		{
			get
			{
				// Without extension memory, retain is shown as disabled.
				if (ExtensionMemory != null)
				{
					return ExtensionMemory.RetainEnabled;
				}
				return false;
			}
			set { SetPropertyValue(value); }
		}

		/// <summary>
		/// Returns <code>true</code>, if ExtensionMemory or Openness is not accessible/loaded or similar problems
		/// occur.
		/// </summary>
		public override bool ReadOnly 
		{
			get 
			{
				// Only data blocks and instance data blocks can edit this flag; every other block
				// type and a missing extension memory give read-only.
				if ((IECPLObject.Blocktype == BlockClass.DataBlock) || (IECPLObject.Blocktype == BlockClass.InstanceDataBlock))
				{
					if (ExtensionMemory != null)
					{
						return ExtensionMemory.ReadOnly;
					}
				}
				return true;
			}
		}

		/// <summary>
		/// Convert object to type "bool" and store the value in the data structure.
		/// </summary>
		/// <param name="value">value to store in the data structure. Must not be <code>null</code>.</param>
		/// <exception cref="System.ArgumentNullException">If <code>value</code> is <code>null</code></exception>
		[SuppressMessage(
			"Microsoft.Design",
			"CA1062:Validate arguments of public methods",
			MessageId = "1",
			Justification = "checked for null and throw an ArgumentException"),
		SuppressMessage(
			"Microsoft.Design",
			"CA1062:Validate arguments of public methods",
			MessageId = "0",
			Justification = "checked for null and throw an ArgumentException")]
		public override void SetValueWithoutCommand(object value)
		{
			// A null value would fail on the unboxing cast below, so it is rejected with an
			// explicit exception first.
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}

			if (ExtensionMemory != null)
			{
				// The cast throws InvalidCastException for anything that is not a boxed bool.
				ExtensionMemory.RetainEnabled = (bool) value;
			}

			// mark property for possible update dialogs
			(this.PropertyOwner as ICoreObject).InvalidateFingerprint(FingerprintId.General);

			// This runs even when no extension memory is present and nothing was stored.
			FirePropertyChangedEvent();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Enables or disables change notifications.
		/// </summary>
		/// <param name="register">
		/// Enables change notifications if set to <see langword="true">true</see>.
		/// Disables change notifications if set to <see langword="false">false</see>.
		/// </param>
		protected override void RegisterEvents(bool register)
		{
			// Registering for IsActivated lets the row re-evaluate its value and read-only state
			// when the block activation changes.
			if (register)
			{
				if (IsActivatedPropertyAdapter != null)
				{
					IsActivatedPropertyAdapter.PropertyChanged += this.IsActivatedPropertyChanged;
				}
			}
			else
			{
				if (IsActivatedPropertyAdapter != null)
				{
					IsActivatedPropertyAdapter.PropertyChanged -= this.IsActivatedPropertyChanged;
				}
			}
		}

		/// <summary>
		/// Returns an explicit service provider.
		/// </summary>
		/// <param name="serviceType">Defines the type of required service.</param>
		/// <returns>Returns the service provider for the specified service type, otherwise, returns null.</returns>
		/// <exception cref="System.ArgumentNullException">Thrown if the service type is null.</exception>
		public override object GetService(Type serviceType)
		{
			if (null == serviceType)
			{
				throw new ArgumentNullException("serviceType", "The parameter 'serviceType' can not be null!");
			}

			// The base service is preferred; this adapter only answers IPropertyDefaultValue when
			// the base has no provider for it.
			object serviceProvider = base.GetService(serviceType);
			if (serviceProvider == null && serviceType == typeof(IPropertyDefaultValue))
			{
				return this;
			}
			return serviceProvider;
		}

		#endregion

		#region implementation of interface 'IPropertyDefaultValue'

		/// <summary>
		/// Gets a value indicating whether the current property value
		/// is default.
		/// </summary>
		public bool IsDefaultValue
		{
			// The default is retain disabled; without extension memory the value does not count as
			// default.
			get { return ((null != ExtensionMemory) && !ExtensionMemory.RetainEnabled);  }
		}

		#endregion

		#region event handler

		void IsActivatedPropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
		{
			FirePropertyChangedEvent();
		}

		#endregion
	}
}
