using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Networks.Ethernet;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIsochron.BLServices
{
	/// <summary>
	/// Is derived from CompileCacheBehavior, adapted to this BL Service. 
	/// </summary>
	internal class PnIsochronIFDecentralCompileBehavior : CompileCacheBehavior
	{
		/// <summary>
		/// Protected constructor.
		/// </summary>
		/// <param name="behaviorManager">Behavior manager of the BLService</param>
		protected PnIsochronIFDecentralCompileBehavior(IBehaviorManager behaviorManager)
			: base(behaviorManager)
		{ }

		/// <summary>
		/// Calls the "OnUpdate" method of the config object on the first access of a BL property,
		/// so that the cached TI and TO values are updated before they are read.
		/// </summary>
		/// <param name="blProperty">first accessed BL property</param>
		protected override void BLPropertyFirstAction(IBLProperty blProperty)
		{
			// OnUpdate runs before the base first-access handling, so the cached TI and TO values
			// are refreshed before the first value is read.
			IMethodData methodData = BLService.ConfigObject.HwcnBasicsFacade.CreateMethodData();

			methodData.Name = "OnUpdate";
			methodData.ConfigObject = BLService.ConfigObject;
			BLService.ConfigObject.BaseActions.CallMethod(methodData);

			// be sure to be called at the end of every override!
			base.BLPropertyFirstAction(blProperty);
		}

		/// <summary>
		/// creates all BL properties. Specialized "CreateBLProperty" method for the types that need conversion.
		/// </summary>
		/// <typeparam name="T">Type of the property value.</typeparam>
		/// <typeparam name="V">Type used by the validation callback.</typeparam>
		/// <param name="name">Name of the property.</param>
		/// <param name="validationCallback">Validation.</param>
		/// <param name="getBlPropertyCallback">Getter callback of the BL Property.</param>
		/// <param name="setBlPropertyCallback">Setter callback of the BL Property.</param>
		/// <param name="activateFirstAction">If true the FirstAccess Action is executed for the object (here it calls an update).</param>
		/// <param name="isAccessCodeStored">Whether the access code is stored.</param>
		/// <returns>If the Name of the BL Properties is one of the Ti-Values then a conversion is performed between Type long to Type decimal, otherwise a normal BL Property will created.</returns>
		protected override IBLProperty CreateBLProperty<T, V>(string name, ValidateBLPropertyCallback<T, V> validationCallback = null, GetBLPropertyCallback<T> getBlPropertyCallback = null, SetBLPropertyCallback<T> setBlPropertyCallback = null, bool activateFirstAction = false, bool isAccessCodeStored = false)
		{
			IBLProperty bLProperty = null;

			// Only the Ti and To values get the ns/ms converters. The caller's setter callback is
			// dropped for them and replaced by ConvertTiToValueBack.
			if (name == nameof(Siemens.Welrator.HwConfiguration.PNFunctions.Common.IsochronBase.PropertyConstants.PnIsoTi) || name == nameof(Siemens.Welrator.HwConfiguration.PNFunctions.Common.IsochronBase.PropertyConstants.PnIsoTo))
			{
				bLProperty = CreateBLProperty<long, decimal, V>(name, ConvertTiToValue, validationCallback, getBlPropertyCallback, ConvertTiToValueBack, activateFirstAction, isAccessCodeStored);
			}
			else
			{
				bLProperty = base.CreateBLProperty(name, validationCallback, getBlPropertyCallback, setBlPropertyCallback, activateFirstAction, isAccessCodeStored);
			}

			return bLProperty;
		}

		/// <summary>
		/// creates all BL properties. Specialized "CreateBLProperty" method for the types that need conversion.
		/// </summary>
		/// <typeparam name="T">Type of the property value.</typeparam>
		/// <param name="name">Name of the property.</param>
		/// <param name="getBlPropertyCallback">Getter callback of the BL Property.</param>
		/// <param name="setBlPropertyCallback">Setter callback of the BL Property.</param>
		/// <param name="activateFirstAction">If true the FirstAccess Action is executed for the object (here it calls an update).</param>
		/// <param name="isAccessCodeStored">Whether the access code is stored.</param>
		/// <returns>If the Name of the BL Properties is one of the Ti-Values then a conversion is performed between Type long to Type decimal, otherwise a normal BL Property will created.</returns>
		protected override IBLProperty CreateBLProperty<T>(string name, GetBLPropertyCallback<T> getBlPropertyCallback = null, SetBLPropertyCallback<T> setBlPropertyCallback = null, bool activateFirstAction = false, bool isAccessCodeStored = false)
		{
			IBLProperty bLProperty = null;

			// The ranges and calculated minimum values are converted the same way, so every Ti/To
			// value that is read comes out in milliseconds.
			if (name == nameof(Siemens.Welrator.HwConfiguration.PNFunctions.Common.IsochronBase.PropertyConstants.PnIsoTiRanges) || name == nameof(Siemens.Welrator.HwConfiguration.PNFunctions.Common.IsochronBase.PropertyConstants.PnIsoTiMinCalculated) || name == nameof(Siemens.Welrator.HwConfiguration.PNFunctions.Common.IsochronBase.PropertyConstants.PnIsoToRanges) || name == nameof(Siemens.Welrator.HwConfiguration.PNFunctions.Common.IsochronBase.PropertyConstants.PnIsoToMinCalculated))
			{
				// This calls an overload that takes converter arguments. It does not call this
				// method again, so there is no recursion.
				bLProperty = CreateBLProperty<long, decimal>(name, ConvertTiToValue, getBlPropertyCallback, ConvertTiToValueBack, activateFirstAction, isAccessCodeStored);
			}
			else
			{
				bLProperty = base.CreateBLProperty(name, getBlPropertyCallback, setBlPropertyCallback, activateFirstAction, isAccessCodeStored);
			}

			return bLProperty;
		}

		/// <summary>
		/// Convert the "Ti" value from type long to type decimal and divide by a million (nanoseconds to milliseconds).
		/// </summary>
		/// <param name="tiToValue">Ti value.</param>
		/// <returns>Return the converted Ti values.</returns>
		private static decimal ConvertTiToValue(long tiToValue)
		{
			// Decimal division keeps the fraction exactly, e.g. 1234567 ns becomes 1.234567 ms.
			// Any long fits, so this direction never overflows.
			return Convert.ToDecimal(tiToValue) / 1000000;
		}


		/// <summary>
		/// Convert from decimal to type long and multiply by a million (milliseconds to nanoseconds).
		/// </summary>
		/// <param name="tiToValue">Ti value.</param>
		/// <returns>Return the converted Ti values.</returns>
		private static long ConvertTiToValueBack(decimal tiToValue)
		{
			// Math.Round uses banker's rounding on the nanosecond value, e.g. 0.0000005 ms is 0.5
			// ns and rounds to 0, while 1.2345678 ms gives 1234567.8 ns and rounds to 1234568.
			// Convert.ToInt64 throws OverflowException if the product exceeds the long range.
			return Convert.ToInt64(Math.Round(tiToValue * 1000000));
		}

	}

	/// <summary>
	/// Is derived from StatefulBehavior, adapted to this BL Service.   
	/// </summary>
	internal class PnIsochronIFDecentralStatefulBehavior : StatefulBehavior
	{
		private IGlobalTiToCache m_GlobalTiToCache;

		/// <summary>
		/// Protected constructor. Loads the global Ti/To cache.
		/// </summary>
		/// <param name="behaviorManager">Behavior manager of the BLService</param>
		protected PnIsochronIFDecentralStatefulBehavior(IBehaviorManager behaviorManager)
			: base(behaviorManager)
		{
			// The cache is looked up by container name. If the loaded object is not an
			// IGlobalTiToCache, the field stays null and every cache operation below does nothing.
			m_GlobalTiToCache = BLService.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Networks.Ethernet.NetworkDlcContainer") as IGlobalTiToCache;
		}

		/// <summary>
		/// Calls the "OnUpdate" method of the config object on the first access of a BL property,
		/// so that the cached TI and TO values are updated before they are read.
		/// </summary>
		/// <param name="blProperty">first accessed BL property</param>
		protected override void BLPropertyFirstAction(IBLProperty blProperty)
		{
			// This is the same OnUpdate call as in the compile behavior, so both behaviors refresh
			// TI and TO on first access.
			IMethodData methodData = BLService.ConfigObject.HwcnBasicsFacade.CreateMethodData();

			methodData.Name = "OnUpdate";
			methodData.ConfigObject = BLService.ConfigObject;
			BLService.ConfigObject.BaseActions.CallMethod(methodData);

			// be sure to be called at the end of every override!
			base.BLPropertyFirstAction(blProperty);
		}



		/// <summary>
		/// Returns the behavior interface type used for linked BL services.
		/// </summary>
		/// <param name="linkedBLServiceKey">Linked BL Service Key</param>
		/// <param name="linkedBLServiceName">Linked BL Service Name</param>
		/// <returns>The type of IStatefulBehavior</returns>
		protected override Type GetLinkedBLServiceBehaviorInterfaceType(string linkedBLServiceKey, string linkedBLServiceName)
		{
			// Linked BL services are always resolved through IStatefulBehavior, whatever key or
			// name is passed in.
			return typeof(IStatefulBehavior);
		}

		/// <summary>
		/// Handle BL service events
		///   - Reset the state when the isochron mode property changes.
		/// </summary>
		protected override void RegisterEventHandlers()
		{
			BLService.GetBLProperty<bool>("PnIsochron").PropertyChanged += OnIsochronActivatedBLP_PropertyChanged;

			// The cache is enabled and cleared once at registration, so values cached before this
			// service existed are not reused.
			EnableAndClearGlobalTiToCache();
		}

		/// <summary>
		/// Remove registered BL service event handlers
		/// </summary>
		protected override void UnregisterEventHandlers()
		{
			BLService.GetBLProperty<bool>("PnIsochron").PropertyChanged -= OnIsochronActivatedBLP_PropertyChanged;
		}

		/// <summary>
		/// Disables the global Ti/To cache.
		/// </summary>
		/// <param name="disposing">true when called from Dispose, else false</param>
		protected override void Dispose(bool disposing)
		{
			try
			{
				// The cache is only disabled on an explicit Dispose. The finalizer path leaves the
				// cache alone and only runs the base cleanup.
				if (disposing)
				{
					DisableGlobalTiToCache();

					// After the reference is cleared, a later enable or disable call returns
					// early.
					m_GlobalTiToCache = null;
				}
			}
			finally
			{
				// The base dispose runs even if disabling the cache throws.
				base.Dispose(disposing);
			}
		}

		#region Event handling

		/// <summary>
		/// Reset the state when the isochron mode is changed.
		/// </summary>
		/// <param name="blProperty">isochron mode property</param>
		/// <param name="args">event arguments</param>
		private void OnIsochronActivatedBLP_PropertyChanged(IBLProperty<bool> blProperty, BLPropertyChangedEventArgs<bool> args)
		{
			// The controller-wide cache is cleared before the local states, so the recalculation
			// that follows cannot read Ti/To values computed for the previous isochronous mode.
			EnableAndClearGlobalTiToCache();

			ClearStates();
		}
		#endregion Event handling    

		private void EnableAndClearGlobalTiToCache()
		{
			if (m_GlobalTiToCache == null)
			{
				return;
			}

			// The cache is keyed by the controller interface of this device interface. If there is
			// none, nothing is enabled or cleared.
			var context = NavigationUtilities.GetControllerInterfaceOfDeviceInterface(BLService.ConfigObject.CoreObject);

			if (context == null)
			{
				return;
			}

			m_GlobalTiToCache.EnableAndClearGlobalTiToCache(context);
		}

		private void DisableGlobalTiToCache()
		{
			if (m_GlobalTiToCache == null)
			{
				return;
			}

			// Without a controller interface nothing is disabled, so the cache keeps whatever
			// state it had.
			var context = NavigationUtilities.GetControllerInterfaceOfDeviceInterface(BLService.ConfigObject.CoreObject);

			if (context == null)
			{
				return;
			}

			m_GlobalTiToCache.DisableGlobalTiToCache(context);
		}
	}
}
