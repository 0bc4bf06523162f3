/*
 * Shows the remaining volatile memory of the block's extension memory as a text property. The text
 * is built from ExtensionMemory.AvailableVolatileSize and is empty when there is no extension
 * memory. The adapter looks up the owner's IsActivated and VolatileSize adapters lazily through
 * the owner's IPropertyContainer and caches them. It raises its own change event whenever either
 * one changes, so the displayed remainder is read again.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Editors.WelratorLibrary;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	internal sealed class ExtMemRemainingVolatileSize :
		ExtMemAdapterBase
	{
		#region Fields

		/// <summary>
		/// The resource key used to format the text; it has the same value as the literal in
		/// ExtMemRemainingRetainSize.
		/// </summary>
		public const string ExtMemRemainingMemorySize = "ExtMemRemainingMemorySize";
		/// <summary>
		/// Stays null until the owner provides a container that holds the named adapter; it is
		/// cached from then on.
		/// </summary>
		IPropertyAdapter _isActivatedPropertyAdapter;
		IPropertyAdapter _volatileSizePropertyAdapter;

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
		public ExtMemRemainingVolatileSize(ICoreObject propertyOwner) :
			base(propertyOwner, "PlcLanguages.BlockLogic.Block.RemainingVolatileSize", typeof(string))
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
				// The lookup is retried on each access until it succeeds, and the found adapter is
				// kept afterwards.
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

		/// <summary>
		/// Private property for easier access to the VolatileSize property.
		/// </summary>
		IPropertyAdapter VolatileSizePropertyAdapter
		{
			get
			{
				if (this._volatileSizePropertyAdapter == null)
				{
					IServiceProvider ownerAsISerProvider = this.PropertyOwner as IServiceProvider;
					if (ownerAsISerProvider != null)
					{
						// The VolatileSize adapter is looked up by property name.
						IPropertyContainer container = ownerAsISerProvider.GetService(typeof(IPropertyContainer)) as IPropertyContainer;
						if (container != null)
							this._volatileSizePropertyAdapter = container["PlcLanguages.BlockLogic.Block.VolatileSize"];
					}
				}
				return this._volatileSizePropertyAdapter;
			}
		}

		#region private helper methods

		public override object PropertyValue
		{
			get
			{
				if (ExtensionMemory != null)
				{
					// Only the size passed in differs from the retain counterpart.
					var resString = GetResString(ExtMemRemainingMemorySize, ExtensionMemory.AvailableVolatileSize);
					return resString.ToString();
				}
				// The text is empty when no extension memory is available.
				return string.Empty;
			}
			// ReSharper disable once ValueParameterNotUsed
			set { }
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
			// Each adapter is subscribed only if it was found, so a missing one gives no refresh
			// for its changes.
			if (register)
			{
				if (IsActivatedPropertyAdapter != null)
				{
					IsActivatedPropertyAdapter.PropertyChanged += this.IsActivatedPropertyChanged;
				}
				if (VolatileSizePropertyAdapter != null)
				{
					VolatileSizePropertyAdapter.PropertyChanged += this.VolatileSizePropertyChanged;
				}
			}
			else
			{
				// Unsubscribing uses the cached adapters, so the handlers are removed from the
				// same instances they were added to.
				if (IsActivatedPropertyAdapter != null)
				{
					IsActivatedPropertyAdapter.PropertyChanged -= this.IsActivatedPropertyChanged;
				}
				if (VolatileSizePropertyAdapter != null)
				{
					VolatileSizePropertyAdapter.PropertyChanged -= this.VolatileSizePropertyChanged;
				}
			}
		}

		#endregion

		#region event handler

		void IsActivatedPropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
		{
			// Both handlers only re-announce this property, so PropertyValue is read again.
			FirePropertyChangedEvent();
		}

		void VolatileSizePropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
		{
			FirePropertyChangedEvent();
		}

		#endregion
	}
}
