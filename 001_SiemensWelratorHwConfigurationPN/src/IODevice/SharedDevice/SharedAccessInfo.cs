/*
 * Works out whether a device item's shared-device assignment puts it inside or outside the
 * project, which IO-device connector it belongs to, and whether it is assigned to a given scope.
 * The assignment attribute and the three connector lookups sit in ValueCaches fed by the Calc
 * methods, and the combined connector prefers the AR relation over the default connector.
 * IsAssignedTo asks the shared device info's compile cache first. That cache's initialization
 * callback either stores this one element or fills entries for every element of the shared device
 * at once. Each SharedAccessInfo built here for a related item reuses the same shared device info,
 * so all of them share one compile cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice
{
	internal class SharedAccessInfo : ISharedAccessInfo
	{
		private readonly IDomainObjectSID m_DeviceItem;
		private readonly ISharedDeviceInfoInternal m_SharedDeviceInfo;
		private readonly ValueCache<ICapableIoDeviceConnectorSID> m_AssignedConnectorViaArRelation;
		private readonly ValueCache<ICapableIoDeviceConnectorSID> m_AssignedConnectorViaLegacyArRelation;
		private readonly ValueCache<IIoDeviceConnectorSID> m_AssignedConnector;

		private readonly ValueCache<AttributeValue<SharedIoAssignment>> m_AssignmentValue;

		/// <summary>
		/// Set only when IsAssignedToImpl takes the PDEV-follow branch, and read by
		/// InitializeSharedDeviceCache after that evaluation has run.
		/// </summary>
		private ICoreObject m_AssignedConnectorFromPdev;

		public SharedAccessInfo(IDomainObjectSID deviceItem) : this(deviceItem, new SharedDeviceInfo(deviceItem)) { }
		internal SharedAccessInfo(IDomainObjectSID deviceItem, ISharedDeviceInfo sharedDeviceInfo)
		{
			m_DeviceItem = deviceItem ?? throw new ArgumentNullException(nameof(deviceItem));
			// The cast runs before the null check, so a non-null argument that does not implement
			// ISharedDeviceInfoInternal fails with InvalidCastException, while null still gives
			// ArgumentNullException.
			m_SharedDeviceInfo = (ISharedDeviceInfoInternal)sharedDeviceInfo ?? throw new ArgumentNullException(nameof(sharedDeviceInfo));

			m_AssignmentValue = new ValueCache<AttributeValue<SharedIoAssignment>>(CalcAssignmentValue, true);
			m_AssignedConnectorViaArRelation = new ValueCache<ICapableIoDeviceConnectorSID>(CalcAssignedConnectorViaArRelation, true);
			m_AssignedConnectorViaLegacyArRelation = new ValueCache<ICapableIoDeviceConnectorSID>(CalcAssignedConnectorViaLegacyArRelation, true);
			m_AssignedConnector = new ValueCache<IIoDeviceConnectorSID>(CalcAssignedConnector, true);
		}

		internal static SharedAccessInfo CreateWithAttributeAccessViaConfigObject(IConfigObject deviceItem)
		{
			return new SharedAccessInfo(DomainObjectFactorySID.Create(deviceItem.ConfigObject));
		}

		/// <summary>
		/// When the attribute cannot be read, this is the 0u default cast to the enum;
		/// HasSharedAssignmentValue tells whether the read itself succeeded.
		/// </summary>
		public SharedIoAssignment AssignmentValue => m_AssignmentValue.Value.Value;

		public ICoreObject AssignedIODeviceConnector => m_AssignedConnector.Value?.CoreObject;

		public ICoreObject AssignedIODeviceConnectorViaLegacyArRelation => m_AssignedConnectorViaLegacyArRelation.Value?.CoreObject;

		public SharedAccessResult ToSharedAccessResult()
		{
			// An item with no connector is reported with ObjectId.Null.
			return new SharedAccessResult(AssignmentValue, AssignedIODeviceConnector?.Id ?? ObjectId.Null);
		}

		public bool HasSharedAssignmentValue => m_AssignmentValue.Value.IsOkay;

		public bool HasDeviceItemToAssignedArRelationLegacy => m_AssignedConnectorViaLegacyArRelation.Value != null;

		public bool BelongsToIntegratedSharedCapableIODevice => SharedDeviceInfo.IsIntegratedSharedIODeviceCapable;

		public bool BelongsToIntegratedSharedCapableIDevice => SharedDeviceInfo.IsIntegratedSharedIDeviceCapable;

		public bool BelongsToIntegratedSharedCapableIDeviceDrive => SharedDeviceInfo.IsIntegratedSharedIDeviceCapableDrive;
		public bool BelongsToIntegratedShareableDevice => SharedDeviceInfo.IsIntegratedShareableDevice;

		public bool IsAssignedInsideProject(bool checkHasSharedAssignmentValue = false)
		{
			return (!checkHasSharedAssignmentValue || HasSharedAssignmentValue) && AssignmentValue != SharedIoAssignment.Outside;
		}

		public bool IsAssignedOutsideProject()
		{
			return AssignmentValue == SharedIoAssignment.Outside;
		}

		/// <summary>
		/// Unlike the other Is... checks, this one requires a readable assignment value by default.
		/// </summary>
		public bool IsUnknownAssignment(bool checkHasSharedAssignmentValue = true)
		{
			return (!checkHasSharedAssignmentValue || HasSharedAssignmentValue) && AssignmentValue != SharedIoAssignment.Outside && AssignedIODeviceConnector == null;
		}

		public bool IsConnectedAssignment(bool checkHasSharedAssignmentValue = false)
		{
			return (!checkHasSharedAssignmentValue || HasSharedAssignmentValue) && AssignmentValue != SharedIoAssignment.Outside && AssignedIODeviceConnector != null;
		}

		public bool IsAssignedTo(ICoreObject scope, bool checkHasSharedAssignmentValue = false)
		{
			// Only the unchecked variant uses the compile cache; on a miss, or when the flag is
			// set, the assignment is evaluated directly.
			if (!checkHasSharedAssignmentValue)
			{
				bool isAssignedToResult;
				if (m_SharedDeviceInfo.CompileCache.TryGetIsAssignedToFromCache(m_DeviceItem.CoreObject, scope, InitializeCompileCacheCallback, out isAssignedToResult))
				{
					return isAssignedToResult;
				}
			}
			return IsAssignedToImpl(new Scope(scope), checkHasSharedAssignmentValue);
		}

		public ISharedDeviceInfo SharedDeviceInfo => m_SharedDeviceInfo;

		/// <summary>
		/// The struct constraint lets Scope and ScopeWithCallback be passed without boxing, and the
		/// same logic runs with a real scope or with a probing callback.
		/// </summary>
		private bool IsAssignedToImpl<T>(T scope, bool checkHasSharedAssignmentValue) where T : struct, IScope
		{
			if (checkHasSharedAssignmentValue && !HasSharedAssignmentValue)
			{
				return false;
			}

			if (AssignmentValue == SharedIoAssignment.Outside)
			{
				return false;
			}

			// An item with no own assignment value that must follow the PDEV is evaluated as its
			// interface submodule, using the same shared device info; the PDEV connector is kept
			// for the cache fill.
			if (!HasSharedAssignmentValue && m_SharedDeviceInfo.IsNonSharedItemWhichMustFollowPDevAssignment(m_DeviceItem))
			{
				var sharedAccessInfoPdev = new SharedAccessInfo(m_SharedDeviceInfo.InterfaceSubmodule, m_SharedDeviceInfo);
				m_AssignedConnectorFromPdev = sharedAccessInfoPdev.AssignedIODeviceConnector;
				return sharedAccessInfoPdev.IsAssignedToImpl(scope, checkHasSharedAssignmentValue);
			}

			if (scope.IsNullScope)
			{
				// A null scope means "any scope", which is only unambiguous when the shared device
				// has at most one assigned connector; with two or more this throws.
				if (m_SharedDeviceInfo.AssignedIODeviceConnectors.Count() > 1)
				{
					throw new ArgumentNullException(nameof(scope));
				}
				return true;
			}

			// With no known connector, the item counts as assigned to every scope, and the scope's
			// connection check is never reached.
			if (AssignedIODeviceConnector == null)
			{
				return true;
			}

			return scope.IsConnectedTo(AssignedIODeviceConnector);
		}

		private AttributeValue<SharedIoAssignment> CalcAssignmentValue()
		{
			// A loaded config object is read through its attribute access; otherwise the
			// persistent expando data of the core object is read directly. Both paths default to
			// 0.
			if (m_DeviceItem.CoreOrConfigObject.IsConfigObjectLoaded)
			{
				var accessCodeMulti = new AttributeAccessCode();
				uint value = m_DeviceItem.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("SharedIoAssignment", accessCodeMulti, 0u);
				return new AttributeValue<SharedIoAssignment>((SharedIoAssignment)value, accessCodeMulti);
			}

			var accessCodeFast = CoreAttributeAccess.GetAttributeFast<uint>(m_DeviceItem.CoreObject, "SharedIoAssignment", typeof(IPersistentExpandoData), out uint valueFast, 0u, true);
			return new AttributeValue<SharedIoAssignment>((SharedIoAssignment)valueFast, accessCodeFast);
		}

		private ICapableIoDeviceConnectorSID CalcAssignedConnectorViaArRelation()
		{
			return DomainObjectFactorySID.FromCapableIoDeviceConnector(IntegratedSharedIAndIoDeviceService.GetIODeviceConnectorViaArRelation(m_DeviceItem.CoreObject));
		}

		private ICapableIoDeviceConnectorSID CalcAssignedConnectorViaLegacyArRelation()
		{
			return DomainObjectFactorySID.FromCapableIoDeviceConnector(IntegratedSharedIAndIoDeviceService.GetIODeviceConnectorViaLegacyArRelation(m_DeviceItem.CoreObject));
		}

		private IIoDeviceConnectorSID CalcAssignedConnector()
		{
			// The AR relation wins over every other rule; the legacy relation is exposed
			// separately and takes no part here.
			var connectorViaArRelation = m_AssignedConnectorViaArRelation.Value;
			if (connectorViaArRelation != null)
			{
				return connectorViaArRelation;
			}

			if (AssignmentValue == SharedIoAssignment.Outside)
			{
				return null;
			}
			if (m_SharedDeviceInfo.IsLocalVirtualObject(m_DeviceItem))
			{
				return null;
			}

			// Only items outside an integrated shareable device fall back to the default
			// connector.
			return !m_SharedDeviceInfo.IsIntegratedShareableDevice ? CalcConnectorForNonCapable() : null;
		}

		private IIoDeviceConnectorSID CalcConnectorForNonCapable()
		{
			IIoDeviceConnectorSID connector = m_SharedDeviceInfo.DefaultIODeviceConnector;

			// A default connector that is not on a master system counts as no connector.
			return connector?.Mastersystem != null ? connector : null;
		}

		/// <summary>
		/// Returns false for a null scope. It caches only this element when there is no device
		/// object or the device is already cached; otherwise it fills the cache for the whole
		/// shared device.
		/// </summary>
		private bool InitializeCompileCacheCallback(ICoreObject deviceItem, ICoreObject scope)
		{
			if (scope == null)
			{
				return false;
			}

			if (m_SharedDeviceInfo.DeviceObject == null || m_SharedDeviceInfo.CompileCache.IsCached(m_SharedDeviceInfo.DeviceObject))
			{
				return AddUndefinedElementToCache(deviceItem, scope);
			}

			return InitializeSharedDeviceCache(deviceItem, scope);
		}

		private bool CanIsAssignedBeDeterminedWithoutScope(ICoreObject scope, bool checkHasSharedAssignmentValue, out bool isAssignedToResult)
		{
			bool callbackCalled = false;
			// The callback only records that IsAssignedToImpl reached the connection check, so a
			// true return means the result did not depend on the scope.
			isAssignedToResult = IsAssignedToImpl(new ScopeWithCallback(scope, (_, __) => callbackCalled = true), checkHasSharedAssignmentValue);
			return !callbackCalled;
		}

		private bool AddUndefinedElementToCache(ICoreObject deviceItem, ICoreObject scope)
		{
			if (CanIsAssignedBeDeterminedWithoutScope(scope, false, out var isAssignedTo))
			{
				AddElementToCache(deviceItem, isAssignedTo);
				return true;
			}

			// A scope-dependent result is stored only for this one scope id.
			bool isAssignedToScope = IsAssignedToImpl(new Scope(scope), false);
			var scopeLookup = new Dictionary<ObjectId, bool>
			{
				{scope.Id, isAssignedToScope}
			};
			AddElementToCache(deviceItem, scopeLookup);
			return true;
		}

		private bool InitializeSharedDeviceCache(ICoreObject item, ICoreObject compileScope)
		{
			var elementsToCache = GetElementsToCache(item);
			var scopeLookups = CalculateScopeLookups(elementsToCache.Values, compileScope);

			foreach (var entry in elementsToCache)
			{
				var element = entry.Key;
				var sharedAccessInfo = entry.Value;
				// This probe must run first, because it is the evaluation that sets
				// m_AssignedConnectorFromPdev for PDEV-following elements.
				if (sharedAccessInfo.CanIsAssignedBeDeterminedWithoutScope(compileScope, false, out var isAssignedTo))
				{
					//No callback called, which means no scope is needed.
					AddElementToCache(element, isAssignedTo);
					continue;
				}

				if (sharedAccessInfo.m_AssignedConnectorFromPdev != null)
				{
					AddElementToCache(element, scopeLookups[sharedAccessInfo.m_AssignedConnectorFromPdev]);
					continue;
				}

				// Reaching this line means the callback ran, so the connector is non-null; it was
				// given a lookup in CalculateScopeLookups.
				AddElementToCache(element, scopeLookups[sharedAccessInfo.AssignedIODeviceConnector]);
			}
			return true;
		}

		private BelongsToCacheEntry GetBelongsToCacheEntry()
		{
			// Snapshots the four capability flags of the shared device together with each cached
			// element.
			return new BelongsToCacheEntry
			{
				BelongsToIntegratedSharedCapableIDeviceInterface = m_SharedDeviceInfo.IsIntegratedSharedIDeviceCapable,
				BelongsToIntegratedSharedCapableIoDevice = m_SharedDeviceInfo.IsIntegratedSharedIODeviceCapable,
				BelongsToIntegratedSharedCapableIDeviceDrive = SharedDeviceInfo.IsIntegratedSharedIDeviceCapableDrive,
				BelongsToIntegratedShareableDevice = m_SharedDeviceInfo.IsIntegratedShareableDevice
			};
		}

		private bool AddElementToCache(ICoreObject element, Dictionary<ObjectId, bool> scopes)
		{
			return m_SharedDeviceInfo.CompileCache.AddToCache(element, GetBelongsToCacheEntry(), scopes);
		}

		private bool AddElementToCache(ICoreObject element, bool isAssignedTo)
		{
			return m_SharedDeviceInfo.CompileCache.AddToCache(element, GetBelongsToCacheEntry(), isAssignedTo);
		}

		private Dictionary<ICoreObject, SharedAccessInfo> GetElementsToCache(ICoreObject item)
		{
			// Each element gets its own SharedAccessInfo over the shared info, and the requesting
			// item is added if it is missing, so it is always cached.
			Dictionary<ICoreObject, SharedAccessInfo> elements = m_SharedDeviceInfo.GetElementsForSharedAccessInfoCache().ToDictionary(a => a, a => new SharedAccessInfo(DomainObjectFactorySID.Create(a), m_SharedDeviceInfo));
			if (!elements.ContainsKey(item))
			{
				elements[item] = new SharedAccessInfo(DomainObjectFactorySID.Create(item), m_SharedDeviceInfo);
			}

			return elements;
		}
		private Dictionary<ICoreObject, Dictionary<ObjectId, bool>> CalculateScopeLookups(IEnumerable<ISharedAccessInfo> submodules, ICoreObject compileScope)
		{
			var innerCompileScopeDevice = compileScope.GetDeviceFromDeviceItem();
			var scopeLookups = new Dictionary<ICoreObject, Dictionary<ObjectId, bool>>();
			foreach (var connector in submodules.Select(a => a.AssignedIODeviceConnector).Distinct())
			{
				if (connector == null)
				{
					continue;
				}

				// Every common compile scope of the connector maps to true. Example: common scopes
				// {A, D} with compileScope X whose device is D give {A, D, X}.
				var scopeWithIsAssigned = IntegratedSharedIAndIoDeviceService.GetCommonCompileScopes(connector).Distinct().ToDictionary(a => a.Id, _ => true);
				if (innerCompileScopeDevice != null && scopeWithIsAssigned.ContainsKey(innerCompileScopeDevice.Id))
				{
					scopeWithIsAssigned[compileScope.Id] = true;
				}

				scopeLookups[connector] = scopeWithIsAssigned;
			}

			return scopeLookups;
		}

		#region Inner type Scope

		private struct Scope : IScope
		{
			private readonly ICoreObject m_Scope;

			public Scope(ICoreObject scope)
			{
				m_Scope = scope;
			}

			public bool IsNullScope => m_Scope == null;
			public bool IsConnectedTo(ICoreObject ioDeviceConnector)
			{
				// A null scope is connected to nothing.
				if (m_Scope == null)
				{
					return false;
				}

				return IntegratedSharedIAndIoDeviceService.IsConnectedTo(ioDeviceConnector, m_Scope);
			}
		}

		private struct ScopeWithCallback : IScope
		{
			private readonly ICoreObject m_Scope;
			private readonly Func<ICoreObject, ICoreObject, bool> m_IsConnectedToCallback;
			public ScopeWithCallback(ICoreObject scope, Func<ICoreObject, ICoreObject, bool> isConnectedToCallback)
			{
				m_Scope = scope;
				m_IsConnectedToCallback = isConnectedToCallback;
			}
			public bool IsNullScope => m_Scope == null;
			public bool IsConnectedTo(ICoreObject ioDeviceConnector)
			{
				if (m_IsConnectedToCallback == null)
				{
					return false;
				}
				// Passes the arguments as (scope, connector), the reverse of the IsConnectedTo
				// parameter order.
				return m_IsConnectedToCallback(m_Scope, ioDeviceConnector);
			}
		}

		private interface IScope
		{
			bool IsNullScope { get; }
			bool IsConnectedTo(ICoreObject ioDeviceConnector);
		}

		#endregion
	}
}
