/*
 * Adapts an Ident-based cross-reference API onto an internal manager that works with IXRefSymbol
 * objects. Methods that take an IIdent turn it into a symbol through a factory backed by a cache
 * this instance owns, forward the call to the adapted manager, and convert the answer back:
 * locations are cast to CrossRefLocation, symbol keys are mapped to their Ident, and operation
 * results are copied into a new IdentCompatibleXRefOperationResult. A counter blocks AddLocation,
 * RemoveLocation and RemoveIdent while a suspension handle is alive, but the dependency, query and
 * Reset calls are forwarded regardless. The factory at the end creates each instance.
 */
using Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager.CompatibilityApi;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager.CompatibilityApi;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.SplContracts.DOLInternal.Attributes;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager.IdentCompatibilityApi
{
    /// <summary>
    /// Represents the XRef location manager which uses Ident APIs. Use this only for backward compatibility reasons!
    /// </summary>
    /// <remarks>
    /// Consumers should use the <see cref="IXRefLocationManager" /> instead
    /// </remarks>
    /// <seealso cref="IXRefLocationManager" />
    /// <seealso cref="IIdentCompatibleXRefLocationManager" />
    /// <seealso cref="IIdentCompatibleXRefLocationManagerInternal" />
    [SplContractReference(ContractType = typeof(XRefSymbolCache), ContractChecksum = "3596DDA8A6ECD97C9A66ECB2B5E83CFE")]
    public class IdentCompatibleXRefLocationManager : IIdentCompatibleXRefLocationManager, IIdentCompatibleXRefLocationManagerInternal
    {
        #region Fields
        /// <summary>
        /// Suspension depth; any value above zero makes the three mutating calls return empty
        /// results. SuspendActionForwarding only increments from zero, so this stays at 0 or 1.
        /// </summary>
        private int m_ActionDisabledCounter;
        /// <summary>
        /// Built around m_SymbolCache, so the symbols it hands out and the cache entries that
        /// RemoveIdent evicts stay in one shared store.
        /// </summary>
        private readonly XRefSymbolFactory m_SymbolFactory;
        private readonly XRefSymbolCache m_SymbolCache;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IdentCompatibleXRefLocationManager" /> class.
        /// </summary>
        /// <param name="adaptedXRefLocationManager">The adapted XRef location manager.</param>
        /// <remarks>
        /// Don't use this constructor except from the <see cref="IIdentCompatibleXRefLocationManagerFactory" />
        /// </remarks>
        internal IdentCompatibleXRefLocationManager(IXRefLocationManagerInternal adaptedXRefLocationManager)
        {
            AdaptedXRefLocationManagerInternal = adaptedXRefLocationManager;
            // The cache must exist before the factory is built, because the factory receives it in
            // its constructor.
            m_SymbolCache = new XRefSymbolCache();
            m_SymbolFactory = new XRefSymbolFactory(m_SymbolCache);
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the adapted XRefLocationManager.
        /// </summary>
        /// <value>
        /// The adapted XRef location manager.
        /// </value>
        private IXRefLocationManagerInternal AdaptedXRefLocationManagerInternal { get; }

        /// <summary>
        /// Gets a value indicating whether the actions are disabled,
        /// e.g. the actions called in a <see cref="SuspendActionForwarding" /> block
        /// will not forwarded to the <see cref="AdaptedXRefLocationManagerInternal" />
        /// </summary>
        /// <value>
        ///   <c>true</c> if actions are disabled; otherwise, <c>false</c>.
        /// </value>
        private bool AreActionsDisabled => m_ActionDisabledCounter > 0;
        #endregion Properties

        #region Implementation of IXRefLocationManager

        /// <inheritdoc />
        public IDisposable SuspendActionForwarding()
        {
            // Nested suspension gets a no-op handle, so only the outermost handle turns forwarding
            // back on. Example: suspend A sets the counter to 1, suspend B changes nothing,
            // disposing B leaves 1, and disposing A brings it to 0.
            if (AreActionsDisabled)
            {
                return OnDispose.DoNothing();
            }
            m_ActionDisabledCounter++;
            // The returned handle is what restores forwarding; a caller that never disposes it
            // leaves the mutating calls disabled for the life of this instance.
            return OnDispose.Invoke(() => m_ActionDisabledCounter--);
        }

        /// <inheritdoc />
        public IIdentCompatibleXRefOperationResult AddLocation(IIdent ident, Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation identXRefLocation)
        {
            var result = new IdentCompatibleXRefOperationResult();

            // AddLocation is the only method here that checks ident for null. A null ident or a
            // suspended state returns an empty result and creates no symbol.
            if (ident == null || AreActionsDisabled)
            {
                return result;

            }

            IXRefSymbol xRefSymbol = m_SymbolFactory.CreateFromIdent(ident);
            // The cast to IXRefLocationManager throws InvalidCastException unless the adapted
            // internal manager also implements the public interface.
            var internalResult = ((IXRefLocationManager)AdaptedXRefLocationManagerInternal).AddLocation(xRefSymbol, (XRefLocation)identXRefLocation);

            // The internal results are copied into the compatibility result type rather than
            // returned directly.
            result.AddRange(internalResult);
            return result;
        }

        /// <inheritdoc />
        public IEnumerable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> GetLocations(IIdent ident)
        {
            // This is an iterator, so the symbol is not created and the adapted manager is not
            // queried until the caller starts enumerating.
            IXRefSymbol xRefSymbol = m_SymbolFactory.CreateFromIdent(ident);
            var xRefLocations = ((IXRefLocationManager)AdaptedXRefLocationManagerInternal).GetLocations(xRefSymbol);

            foreach (var xRefLocation in xRefLocations)
            {
                yield return (Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation)xRefLocation;
            }
        }

        /// <inheritdoc />
        public IIdentCompatibleXRefOperationResult RemoveLocation(IIdent ident, Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation identXRefLocation)
        {
            var result = new IdentCompatibleXRefOperationResult();
            // A suspended call returns an empty result without creating a symbol or touching the
            // adapted manager.
            if (AreActionsDisabled)
            {
                return result;
            }

            var targetXRefSymbol = m_SymbolFactory.CreateFromIdent(ident);
            var xRefOperationResult = ((IXRefLocationManager)AdaptedXRefLocationManagerInternal).RemoveLocation((IXRefSymbol)targetXRefSymbol, (XRefLocation)identXRefLocation);
            result.AddRange(xRefOperationResult);
            return result;
        }

        /// <inheritdoc />
        public IIdentCompatibleXRefOperationResult RemoveIdent(IIdent ident)
        {
            var result = new IdentCompatibleXRefOperationResult();
            if (AreActionsDisabled)
            {
                return result;
            }

            var identSymbol = m_SymbolFactory.CreateFromIdent(ident);
            // The adapted manager drops the symbol first. Then the ident and symbol pair is
            // evicted from the cache shared with the factory, so the cache keeps no symbol the
            // manager has removed.
            var xrefOperationResult = AdaptedXRefLocationManagerInternal.RemoveXRefSymbol((IXRefSymbol)identSymbol);
            m_SymbolCache.RemoveSymbolFromCache(ident, identSymbol);
            result.AddRange(xrefOperationResult);
            return result;
        }

        /// <inheritdoc />
        public IIdentCompatibleXRefOperationResult HandleDependencyChanged(IIdent ident, IIdent newDependency)
        {
            // Dependency changes are forwarded even inside a SuspendActionForwarding block,
            // because the counter is not checked here.
            var result = new IdentCompatibleXRefOperationResult();

            // Both idents go through the factory, so they pass through the same cache as every
            // other call on this instance.
            var identXRefSymbol = m_SymbolFactory.CreateFromIdent(ident);
            var newDependencyXRefSymbol = m_SymbolFactory.CreateFromIdent(newDependency);

            var xrefOperationResult = AdaptedXRefLocationManagerInternal.HandleDependencyChanged((IXRefSymbol)identXRefSymbol, (IXRefSymbol)newDependencyXRefSymbol);
            result.AddRange(xrefOperationResult);

            return result;
        }

        /// <inheritdoc />
        public IIdentCompatibleXRefOperationResult HandleDependencyDeleted(IIdent ident, IIdent dependency)
        {
            // As with HandleDependencyChanged, the suspension counter does not gate this call.
            var result = new IdentCompatibleXRefOperationResult();

            var identXRefSymbol = m_SymbolFactory.CreateFromIdent(ident);
            var dependencyXRefSymbol = m_SymbolFactory.CreateFromIdent(dependency);

            var xrefOperationResult = AdaptedXRefLocationManagerInternal.HandleDependencyDeleted((IXRefSymbol)identXRefSymbol, (IXRefSymbol)dependencyXRefSymbol);
            result.AddRange(xrefOperationResult);

            return result;
        }

        /// <inheritdoc />
        public IEnumerable<KeyValuePair<IIdent, IEnumerable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation>>> GetAllXRefLocations()
        {
            // Each key must implement ICompatibleXRefSymbol so its Ident can be recovered. Values
            // are wrapped lazily by Convert, so their locations are cast only when a caller
            // enumerates them.
            foreach (var xrefSymbol in AdaptedXRefLocationManagerInternal.GetAllXRefLocations())
            {
                yield return new KeyValuePair<IIdent, IEnumerable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation>>(((ICompatibleXRefSymbol)xrefSymbol.Key).Ident, Convert(xrefSymbol.Value));
            }
        }

        /// <inheritdoc />
        public IEnumerable<KeyValuePair<IIdent, IEnumerable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation>>> GetPersistentXRefLocations()
        {
            foreach (var xrefSymbol in AdaptedXRefLocationManagerInternal.GetPersistentXRefLocations())
            {
                yield return new KeyValuePair<IIdent, IEnumerable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation>>(((ICompatibleXRefSymbol)xrefSymbol.Key).Ident, Convert(xrefSymbol.Value));
            }
        }

        #endregion Implementation of IXRefLocationManager

        /// <summary>
        /// Lazily casts each internal XRefLocation to the external CrossRefLocation type, one
        /// element per iteration.
        /// </summary>
        private IEnumerable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> Convert(IEnumerable<XRefLocation> xRefLocations)
        {
            foreach (var xRefLocation in xRefLocations)
            {
                yield return (Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation)xRefLocation;
            }
        }

        /// <inheritdoc />
        public IEnumerable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> GetPersistentLocations(IIdent ident)
        {
            // Deferred like GetLocations, but it asks the adapted manager only for persistent
            // locations.
            IXRefSymbol xRefSymbol = m_SymbolFactory.CreateFromIdent(ident);
            var xRefLocations = AdaptedXRefLocationManagerInternal.GetPersistentLocations(xRefSymbol);

            foreach (var xRefLocation in xRefLocations)
            {
                yield return (Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation)xRefLocation;
            }
        }

        /// <inheritdoc />
        public IEnumerable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> GetPersistentLocationsWithNetIdUid(IIdent ident, int netId, int uid)
        {
            // The netId and uid filters are passed through unchanged, and filtering happens in the
            // adapted manager.
            IXRefSymbol xRefSymbol = m_SymbolFactory.CreateFromIdent(ident);
            var xRefLocations = AdaptedXRefLocationManagerInternal.GetPersistentLocationsWithNetIdUid(xRefSymbol, netId, uid);

            foreach (var xRefLocation in xRefLocations)
            {
                yield return (Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation)xRefLocation;
            }
        }

        /// <inheritdoc />
        public IEnumerable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> GetLocationsWithNetId(IIdent ident, int netId)
        {
            // Only the net ID filter is forwarded, so locations with any UID under that net are
            // returned.
            IXRefSymbol xRefSymbol = m_SymbolFactory.CreateFromIdent(ident);
            var xRefLocations = AdaptedXRefLocationManagerInternal.GetLocationsWithNetId(xRefSymbol, netId);

            foreach (var xRefLocation in xRefLocations)
            {
                yield return (Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation)xRefLocation;
            }
        }

        /// <inheritdoc />
        public IEnumerable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> GetLocationsWithNetIdUid(IIdent ident, int netId, int uId)
        {
            // Same filtering as the persistent variant, but over all locations the adapted manager
            // holds for the symbol.
            IXRefSymbol xRefSymbol = m_SymbolFactory.CreateFromIdent(ident);
            var xRefLocations = AdaptedXRefLocationManagerInternal.GetLocationsWithNetIdUid(xRefSymbol, netId, uId);

            foreach (var xRefLocation in xRefLocations)
            {
                yield return (Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation)xRefLocation;
            }
        }

        /// <inheritdoc />
        public void Reset()
        {
            // Reset is forwarded even while suspended. It leaves m_SymbolCache and the suspension
            // counter as they are.
            AdaptedXRefLocationManagerInternal.Reset();
        }

        /// <inheritdoc />
        public bool CompareXRefLocations(Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation left, Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation right)
        {
            // Both arguments are cast to XRefLocation, and equality is decided by
            // XRefLocation.Equals(object), not by reference.
            return ((XRefLocation)left).Equals((object)(XRefLocation)right);
        }
    }

    /// <inheritdoc />
    public class IdentCompatibleXRefLocationManagerFactory : DlcBase, IIdentCompatibleXRefLocationManagerFactory
    {
        /// <inheritdoc />
        public IIdentCompatibleXRefLocationManager GetXRefLocationManager()
        {
            var crmFactory = new XRefLocationManagerFactory();
            // Every call builds a new wrapper, with its own symbol cache and suspension counter,
            // around the manager returned by a fresh XRefLocationManagerFactory.
            return new IdentCompatibleXRefLocationManager(crmFactory.GetXRefLocationManagerInternal());
        }
    }
}
