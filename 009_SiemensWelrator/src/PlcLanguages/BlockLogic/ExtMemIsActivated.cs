/*
 * Exposes the activation flag of a block's extension memory as a bindable boolean property. Reads
 * come straight from the extension memory, or false when the block has none. UI writes go through
 * the base class's undoable command, which calls back into SetValueWithoutCommand to change the
 * memory and invalidate the block's general fingerprint. ReadOnly combines PLC state, block kind,
 * protection, feature support, memory sizes and layout offsets. The adapter re-raises its change
 * event when OnlySymbolicAccess or the layout offsets change, so bound views re-query it.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	using Siemens.Automation.Basics.DataBinding;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Automation.Openness.State;
	using Siemens.Welrator.Lang.NamedValueTypes.Core.Internal;
	using Siemens.Welrator.Lang.PLInternal;
	using Siemens.Welrator.PlcLanguages.Fingerprints;
	using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

	sealed class ExtMemIsActivated : ExtMemAdapterBase, IPropertyDefaultValue
	{
		private IInternalFeatureSet m_InternalFeatureSet;
		private IPropertyAdapter m_OnlySymbolicAccessPropertyAdapter;

		public ExtMemIsActivated (ICoreObject propertyOwner)
			: base (propertyOwner, "PlcLanguages.BlockLogic.Block.IsActivated", typeof (bool),
				"HeadingExtMemIsActivated")
		{
		}

		/// <summary>
		/// Fetched from the PLC's feature set provider on first access and cached for later
		/// ReadOnly evaluations.
		/// </summary>
		private IInternalFeatureSet InternalFeatureSet
		{
			get
			{
				return this.m_InternalFeatureSet ??
					   (this.m_InternalFeatureSet = this.IECPLObject.PLC.FeatureSetProvider.GetFeatureSet<IInternalFeatureSet>());
			}
		}

		private Public.BlockInterface.MemoryLayout.IBlockMemoryLayout BlockMemoryLayout
		{
			get
			{
				return this.MemberView.BlockMemoryLayout;
			}
		}

		/// <summary>
		/// Found through the owner's IPropertyContainer service; if the owner offers none, the
		/// result stays null and is looked up again on the next access, and event registration then
		/// skips it.
		/// </summary>
		IPropertyAdapter OnlySymbolicAccessPropertyAdapter
		{
			get
			{
				if (this.m_OnlySymbolicAccessPropertyAdapter == null)
				{
					var serviceProvider = this.PropertyOwner as System.IServiceProvider;
					if (serviceProvider != null)
					{
						var propertyContainer = serviceProvider.GetService (typeof (IPropertyContainer)) as IPropertyContainer;
						if (propertyContainer != null)
						{
							this.m_OnlySymbolicAccessPropertyAdapter = propertyContainer ["PlcLanguages.BlockLogic.Block.IGeneralBlockSourceData.OnlySymbolicAccess"];
						}
					}
				}
				return this.m_OnlySymbolicAccessPropertyAdapter;
			}
		}


		#region IPropertyAdapter

		public override object PropertyValue
		{
			get
			{
				bool isActivated = false;

				if (this.ExtensionMemory != null)
				{
					isActivated = this.ExtensionMemory.IsActivated;
				}
				return isActivated;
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
				var localReadOnly = false;

				if (this.ExtensionMemory == null)
				{
					localReadOnly = true;
				}
				else
				{
					// Any of these blocks a change outright: an online PLC, an instance data
					// block, missing bumpless download support, a know-how protected block that is
					// still locked, a read-only object or a locked library instance.
					if (this.ExtensionMemory == null ||
						this.IECPLObject.PLC.IsOnline ||
						this.IsInstanceDB ||
						this.InternalFeatureSet.IsBumplessDownloadSupported (this.IECPLObject, true) == false ||
						(this.IECPLObject.IsKnowHowProtected &&
						 ((IBlockInternal)this.IECPLObject).CurrentProtectionState.IsUnlocked == false) ||
						this.IECPLObject.IsReadOnly ||
						this.IECPLObject.IsLockedInstanceOfLibraryUserType)
					{
						localReadOnly = true;
					}
					else if (!this.ExtensionMemory.IsActivated)
					{
						// Switching on needs reserved memory and a layout with offsets; for
						// example, with VolatileSize 0 and RetainSize 0 the flag cannot be turned
						// on. Once it is on, these checks are skipped so it can be turned off.
						localReadOnly = (this.ExtensionMemory.VolatileSize == 0 && this.ExtensionMemory.RetainSize == 0) ||
										this.BlockMemoryLayout.HasOffsets == false;
					}

					// If we are in openness mode, then ignore the valuefor the import/export mode (if it was false before, it's still false)
					if (OpnsStaticHelper.IsOpennessModeActive (this.WorkingContext))
					{
						// Import and export always make the option writable, overriding the result above.
						if (OpnsStaticHelper.GetEngineeringState (this.WorkingContext).ImportMode
							|| OpnsStaticHelper.GetEngineeringState (this.WorkingContext).ExportMode)
						{
							localReadOnly = false;
						}
					}
				}
				return localReadOnly;
			}
		}

		public override void SetValueWithoutCommand (object value)
		{
			if (value == null)
			{
				throw new System.ArgumentNullException (nameof (value));
			}

			if (this.ExtensionMemory != null)
			{
				var isActivated = (bool)value;

				// Writing the current value does nothing, not even a fingerprint invalidation.
				if (this.ExtensionMemory.IsActivated != isActivated)
				{
					// Deactivation is always applied; activation only when the layout has offsets
					// or openness mode is active. A rejected activation fires no change event, but
					// the fingerprint below is still invalidated.
					if ((isActivated && this.BlockMemoryLayout.HasOffsets) || (isActivated == false || OpnsStaticHelper.IsOpennessModeActive (this.WorkingContext)))
					{
						this.ExtensionMemory.IsActivated = isActivated;
						this.FirePropertyChangedEvent ();
					}
					(this.PropertyOwner as ICoreObject).InvalidateFingerprint (FingerprintId.General);
				}
			}
		}

		/// <summary>
		/// Both sources only affect ReadOnly, which the handlers below signal by re-raising
		/// PropertyChanged.
		/// </summary>
		protected override void RegisterEvents (bool register)
		{
			if (register)
			{
				// registering for changes of value of onlysymbolicAccess property
				if (this.OnlySymbolicAccessPropertyAdapter != null)
				{
					this.OnlySymbolicAccessPropertyAdapter.PropertyChanged += this.OnlySymbolicAccess_PropertyChanged;
				}

				if (this.MemberView != null)
				{
					this.MemberView.HasOffsetsChanged += this.MemberView_HasOffsetsChanged;
				}
			}
			else
			{
				if (this.MemberView != null)
				{
					this.MemberView.HasOffsetsChanged -= this.MemberView_HasOffsetsChanged;
				}
				if (this.OnlySymbolicAccessPropertyAdapter != null)
				{
					this.OnlySymbolicAccessPropertyAdapter.PropertyChanged -= this.OnlySymbolicAccess_PropertyChanged;
				}
			}
		}
		#endregion IPropertyAdapter

		#region IServiceProvider

		/// <summary>
		/// The base answers IPropertyAdapter with this adapter and any other type with null, so
		/// only then is this adapter returned as the default-value provider.
		/// </summary>
		public override object GetService (System.Type serviceType)
		{
			if (null == serviceType)
			{
				throw new System.ArgumentNullException ("serviceType", "The parameter 'serviceType' can not be null!");
			}

			var propertyAdapter = base.GetService (serviceType);

			if (propertyAdapter == null)
			{
				if (serviceType == typeof (IPropertyDefaultValue))
				{
					return this;
				}
			}
			return propertyAdapter;
		}
		#endregion IServiceProvider

		#region IPropertyDefaultValue
		public bool IsDefaultValue
		{
			get
			{
				var isDefault = false;

				// A block without extension memory is not reported as default, even though
				// PropertyValue then reads false.
				if (this.ExtensionMemory != null)
				{
					isDefault = !this.ExtensionMemory.IsActivated;
				}
				return isDefault;
			}
		}
		#endregion IPropertyDefaultValue

		private void OnlySymbolicAccess_PropertyChanged (object sender, PropertyAdapterUpdateEventArgs e)
		{
			// notify our ui that we have changed our readonly state
			this.FirePropertyChangedEvent ();
		}

		private void MemberView_HasOffsetsChanged(object sender, System.EventArgs e)
		{
			// notify our ui that we have changed our readonly state
			this.FirePropertyChangedEvent();
		}
	}
}
