/*
 * Exposes the volatile size of a block's extension memory as a bindable unsigned property. Writes
 * pass through the base class's undoable command into SetValueWithoutCommand, which clamps the
 * size, stores it, invalidates the general fingerprint and notifies listeners. The adapter also
 * relays changes of the sibling IsActivated property so views refresh when activation toggles.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	using System;

	using Siemens.Automation.Basics.DataBinding;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Welrator.PlcLanguages.Fingerprints;
	using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

	sealed class ExtMemVolatileSize : ExtMemAdapterBase
	{
		private IPropertyAdapter m_IsActivatedPropertyAdapter;

		public ExtMemVolatileSize (ICoreObject propertyOwner)
			: base (propertyOwner, "PlcLanguages.BlockLogic.Block.VolatileSize", typeof (uint), "HeadingExtMemVolatileSize")
		{
		}

		/// <summary>
		/// Resolved lazily from the owner's IPropertyContainer; stays null and is retried if the
		/// owner offers no container.
		/// </summary>
		private IPropertyAdapter IsActivatedPropertyAdapter
		{
			get
			{
				if (this.m_IsActivatedPropertyAdapter == null)
				{
					var serviceProvider = this.PropertyOwner as System.IServiceProvider;
					if (serviceProvider != null)
					{
						var propertyContainer = serviceProvider.GetService (typeof (IPropertyContainer)) as IPropertyContainer;
						if (propertyContainer != null)
						{
							this.m_IsActivatedPropertyAdapter = propertyContainer ["PlcLanguages.BlockLogic.Block.IsActivated"];
						}
					}
				}
				return this.m_IsActivatedPropertyAdapter;
			}
		}

		#region IPropertyAdapter

		public override object PropertyValue
		{
			get
			{
				UInt32 volatileSize = 0;

				if (this.ExtensionMemory != null)
				{
					volatileSize = (UInt32)this.ExtensionMemory.VolatileSize;
				}

				return volatileSize;
			}
			set
			{
				this.SetPropertyValue (value);
			}
		}

		public override bool ReadOnly
		{
			get
			{
				// Defers entirely to the extension memory's own ReadOnly; without extension memory
				// the size cannot be edited.
				bool localReadOnly = this.ExtensionMemory == null || this.ExtensionMemory.ReadOnly;
				return localReadOnly;
			}
		}

		public override void SetValueWithoutCommand (object value)
		{
			if (null == value)
			{
				throw new ArgumentNullException (nameof (value));
			}

			// Convert.ToInt32 throws for values outside the Int32 range, for example a uint above
			// 2147483647, before any state changes.
			int volatileSize = Convert.ToInt32 (value);

			// Limit of used stack is 2097152 bytes
			if (volatileSize >= 2097152)
			{
				volatileSize = 2097152;
			}

			if (this.ExtensionMemory != null)
			{
				this.ExtensionMemory.VolatileSize = volatileSize;
			}
			(this.PropertyOwner as ICoreObject).InvalidateFingerprint (FingerprintId.General);
			this.FirePropertyChangedEvent ();
		}

		protected override void RegisterEvents (bool register)
		{
			//register for the change of property 'IsActivated' because of changing the value and active state of this property
			if (register)
			{
				if (this.IsActivatedPropertyAdapter != null)
				{
					this.IsActivatedPropertyAdapter.PropertyChanged += this.IsActivatedPropertyChanged;
				}
			}
			else
			{
				if (this.IsActivatedPropertyAdapter != null)
				{
					this.IsActivatedPropertyAdapter.PropertyChanged -= this.IsActivatedPropertyChanged;
				}
			}
		}
		#endregion IPropertyAdapter

		private void IsActivatedPropertyChanged (object sender, PropertyAdapterUpdateEventArgs e)
		{
			// notify our ui that we must refresh the current volatile value because of the changed value of the IsBumpless CheckBox
			this.FirePropertyChangedEvent ();
		}
	}
}
