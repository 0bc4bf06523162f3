/*
 * Tracks, for each cross-reference symbol, its own persistent locations and the locations that
 * flow in from other symbols, and reports each change as an operation. A location added to or
 * removed from a symbol is transformed by that symbol's propagation strategy and passed to each
 * symbol in its UsesAsDependency, and on from there. With A listing B and B listing C, a location
 * L at A reaches B as TA(L) and C as TB(TA(L)). Each change method returns a fresh result listing
 * the Add and Delete operations in the order they happened.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager;

namespace Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager
{
    /// <summary>
    /// Keeps the cross-reference locations of the symbols of a program: the locations added for a symbol
    /// (persistent) and those it gets from the symbols that use it as a dependency (propagated, counted, each
    /// transformed by the using symbol's strategy). Every change of a symbol's locations is reported as an
    /// operation.
    /// </summary>
    internal class XRefLocationManager : IXRefLocationManagerInternal
    {
        /// <summary>
        /// Holds one entry per symbol, created on first add; keys are matched by
        /// XRefSymbolEqualityComparer.
        /// </summary>
        private readonly Dictionary<IXRefSymbol, XRefSymbolLocations> m_Locations = new Dictionary<IXRefSymbol, XRefSymbolLocations>(XRefSymbolEqualityComparer.Instance);

        public IXRefOperationResult AddLocation(IXRefSymbol xRefSymbol, XRefLocation xRefLocation)
        {
            var result = new OperationResult();
            // When AddPersistentLocation returns false, nothing is reported or propagated and the
            // result is empty.
            if (GetOrCreate(xRefSymbol).AddPersistentLocation(xRefLocation))
            {
                result.Add(xRefSymbol, XRefOperationKind.Add, xRefLocation);
                Propagate(xRefSymbol, xRefLocation, true, result);
            }
            return result;
        }

        public IXRefOperationResult RemoveLocation(IXRefSymbol xRefSymbol, XRefLocation xRefLocation)
        {
            var result = new OperationResult();
            // TryGetValue keeps an unknown symbol from getting an entry. When the symbol is
            // unknown or RemovePersistentLocation returns false, the result is empty and nothing
            // propagates.
            if (m_Locations.TryGetValue(xRefSymbol, out XRefSymbolLocations locations) && locations.RemovePersistentLocation(xRefLocation))
            {
                result.Add(xRefSymbol, XRefOperationKind.Delete, xRefLocation);
                Propagate(xRefSymbol, xRefLocation, false, result);
            }
            return result;
        }

        public IEnumerable<XRefLocation> GetLocations(IXRefSymbol xRefSymbol)
        {
            // An unknown symbol yields an empty sequence instead of an entry, as in the getters
            // below.
            return m_Locations.TryGetValue(xRefSymbol, out XRefSymbolLocations locations) ? locations.AllLocations : Enumerable.Empty<XRefLocation>();
        }

        public IEnumerable<KeyValuePair<IXRefSymbol, IEnumerable<XRefLocation>>> GetAllXRefLocations()
        {
            return m_Locations.Select(entry => new KeyValuePair<IXRefSymbol, IEnumerable<XRefLocation>>(entry.Key, entry.Value.AllLocations)).ToList();
        }

        public IEnumerable<KeyValuePair<IXRefSymbol, IEnumerable<XRefLocation>>> GetPersistentXRefLocations()
        {
            return m_Locations.Select(entry => new KeyValuePair<IXRefSymbol, IEnumerable<XRefLocation>>(entry.Key, entry.Value.PersistentLocations)).ToList();
        }

        /// <summary>Removes the symbol with its persistent locations (and what they propagated).</summary>
        public IXRefOperationResult RemoveXRefSymbol(IXRefSymbol xRefSymbol)
        {
            var result = new OperationResult();
            if (m_Locations.TryGetValue(xRefSymbol, out XRefSymbolLocations locations))
            {
                // Snapshot with ToList, since RemoveLocation changes the symbol's locations while
                // this loop runs. Each removal reports its own Delete and takes back what it
                // propagated.
                foreach (XRefLocation location in locations.PersistentLocations.ToList())
                {
                    result.AddRange(RemoveLocation(xRefSymbol, location));
                }
                // Every location AllLocations still holds after that loop is then reported as
                // deleted for this symbol, without propagating, and the entry is dropped.
                foreach (XRefLocation location in locations.AllLocations.ToList())
                {
                    result.Add(xRefSymbol, XRefOperationKind.Delete, location);
                }
                m_Locations.Remove(xRefSymbol);
            }
            return result;
        }

        public IEnumerable<XRefLocation> GetPersistentLocations(IXRefSymbol xRefSymbol)
        {
            return m_Locations.TryGetValue(xRefSymbol, out XRefSymbolLocations locations) ? locations.PersistentLocations : Enumerable.Empty<XRefLocation>();
        }

        public IEnumerable<XRefLocation> GetPersistentLocationsWithNetIdUid(IXRefSymbol xRefSymbol, int netId, int uid)
        {
            return m_Locations.TryGetValue(xRefSymbol, out XRefSymbolLocations locations) ? locations.GetPersistentLocationsByNetIdUid(netId, uid) : Enumerable.Empty<XRefLocation>();
        }

        public IEnumerable<XRefLocation> GetLocationsWithNetIdUid(IXRefSymbol xRefSymbol, int netId, int uid)
        {
            return m_Locations.TryGetValue(xRefSymbol, out XRefSymbolLocations locations) ? locations.GetLocationsByNetIdUid(netId, uid) : Enumerable.Empty<XRefLocation>();
        }

        public IEnumerable<XRefLocation> GetLocationsWithNetId(IXRefSymbol xRefSymbol, int netId)
        {
            return m_Locations.TryGetValue(xRefSymbol, out XRefSymbolLocations locations) ? locations.GetLocationsByNetId(netId) : Enumerable.Empty<XRefLocation>();
        }

        /// <summary>The symbol uses a new dependency: its locations propagate to it as well.</summary>
        public IXRefOperationResult HandleDependencyChanged(IXRefSymbol symbol, IXRefSymbol newDependency)
        {
            var result = new OperationResult();
            // Sends all of the symbol's locations, each transformed by the symbol's own strategy,
            // but only to the new dependency, not to its other ones.
            foreach (XRefLocation location in GetLocations(symbol).ToList())
            {
                PropagateTo(newDependency, symbol.GetXRefPropagationTransformationStrategy().TransformXRef(location), true, result);
            }
            return result;
        }

        /// <summary>The symbol no longer uses the dependency: the locations it propagated there are taken back.</summary>
        public IXRefOperationResult HandleDependencyDeleted(IXRefSymbol superSymbol, IXRefSymbol obsoleteSymbol)
        {
            var result = new OperationResult();
            // Mirrors HandleDependencyChanged: each of the super symbol's transformed locations is
            // removed at the obsolete symbol only, and from there on down.
            foreach (XRefLocation location in GetLocations(superSymbol).ToList())
            {
                PropagateTo(obsoleteSymbol, superSymbol.GetXRefPropagationTransformationStrategy().TransformXRef(location), false, result);
            }
            return result;
        }

        public void Reset()
        {
            // Drops every entry at once without reporting any operation.
            m_Locations.Clear();
        }

        private XRefSymbolLocations GetOrCreate(IXRefSymbol symbol)
        {
            if (!m_Locations.TryGetValue(symbol, out XRefSymbolLocations locations))
            {
                locations = new XRefSymbolLocations();
                m_Locations.Add(symbol, locations);
            }
            return locations;
        }

        private void Propagate(IXRefSymbol symbol, XRefLocation location, bool add, OperationResult result)
        {
            // Transforms the location once, with the strategy of the symbol it comes from, then
            // gives it to each dependency. A null UsesAsDependency counts as none.
            XRefLocation transformed = symbol.GetXRefPropagationTransformationStrategy().TransformXRef(location);
            foreach (IXRefSymbol dependency in symbol.UsesAsDependency ?? Enumerable.Empty<IXRefSymbol>())
            {
                PropagateTo(dependency, transformed, add, result);
            }
        }

        /// <summary>Adds (removes) the propagated location at the dependency; where that changes its locations, on down.</summary>
        private void PropagateTo(IXRefSymbol dependency, XRefLocation location, bool add, OperationResult result)
        {
            // An add creates the dependency's entry if needed; a remove at a dependency without an
            // entry does nothing.
            XRefSymbolLocations locations = add ? GetOrCreate(dependency) : (m_Locations.TryGetValue(dependency, out XRefSymbolLocations existing) ? existing : null);
            if (locations == null)
            {
                return;
            }
            // Checks visibility in AllLocations before and after the change, so a change is
            // reported and passed on only when the location appears or vanishes there. For
            // example, if B already shows L through its own persistent locations or another user,
            // adding L from A reports nothing even when AddPropagatedLocation accepts it, and the
            // chain stops at B.
            bool wasVisible = locations.AllLocations.Contains(location);
            if (add ? locations.AddPropagatedLocation(location) : locations.RemovePropagatedLocation(location))
            {
                bool isVisible = locations.AllLocations.Contains(location);
                if (wasVisible != isVisible)
                {
                    result.Add(dependency, add ? XRefOperationKind.Add : XRefOperationKind.Delete, location);
                    // The recursion transforms with the dependency's own strategy, so each hop
                    // applies the strategy of the symbol it leaves.
                    Propagate(dependency, location, add, result);
                }
            }
        }

        /// <summary>
        /// Collects one public call's operations in recording order; AddRange appends a nested
        /// call's result, as RemoveXRefSymbol does.
        /// </summary>
        private sealed class OperationResult : IXRefOperationResult
        {
            private readonly List<IXRefOperation> m_Operations = new List<IXRefOperation>();

            /// <summary>
            /// Exposes the live list, not a copy.
            /// </summary>
            public IEnumerable<IXRefOperation> ExectutedOperations => m_Operations;

            public void Add(IXRefSymbol symbol, XRefOperationKind kind, XRefLocation location)
            {
                m_Operations.Add(new Operation(symbol, kind, location));
            }

            public void AddRange(IXRefOperationResult other)
            {
                m_Operations.AddRange(other.ExectutedOperations);
            }
        }

        private sealed class Operation : IXRefOperation
        {
            public Operation(IXRefSymbol symbol, XRefOperationKind operationKind, XRefLocation location)
            {
                Symbol = symbol;
                OperationKind = operationKind;
                Location = location;
            }

            public IXRefSymbol Symbol { get; }

            public XRefOperationKind OperationKind { get; }

            public XRefLocation Location { get; }
        }
    }
}
