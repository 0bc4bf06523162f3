/*
 * Maps integer reference IDs to lists of prioritized types. Every lookup goes through TypeList,
 * which either creates and registers a list or returns a detached empty one. Reading methods use
 * ReturnEmpty, so querying an unknown ID never adds a key, while AddType and AddTypes use
 * CreateNew. RemoveType drops an ID once its list empties. AddTypes with an empty sequence can
 * still leave an ID mapped to an empty list, which is why HasRefIDsWithTypes checks each list
 * instead of the key count.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// This class represents a map of reference IDs and types.
    /// </summary>
    [DebuggerTypeProxy(typeof(RefIDsAndTypes.DebuggerTypeProxy))]
    public sealed class RefIDsAndTypes
    {
        /// <summary>
        /// Starts with no IDs.
        /// </summary>
        public RefIDsAndTypes()
        {
        }

        /// <summary>
        /// Creates a new instance with objects from <paramref name="refIDsAndTypes"/>. References
        /// to objects in this instance will be stored.
        /// </summary>
        /// <param name="refIDsAndTypes"></param>
        public RefIDsAndTypes(RefIDsAndTypes refIDsAndTypes)
        {
            if (refIDsAndTypes == null)
            {
                throw new ArgumentNullException("refIDsAndTypes");
            }

            // Builds new lists per ID, but the Priorized items themselves are shared with the
            // source. A source ID whose list is empty is not carried over, because AddType is only
            // called once per type.
            foreach (var refID in refIDsAndTypes.RefIDs())
            {
                foreach (var type in refIDsAndTypes.Types(refID))
                {
                    AddType(refID, type);
                }
            }
        }
        
        public bool HasRefIDsWithTypes()
        {
            // True only when at least one ID has one or more types; IDs with empty lists do not
            // count.
            return RefIDs().Any( HasTypes );
        }
        
        public IEnumerable<int> RefIDs()
        {
            // Returns the live key collection, so changing the map while enumerating it makes the
            // enumeration throw.
            return m_RefIDsToTypes.Keys;
        }

        public IEnumerable<Priorized<ISplSwType>> Types( int refID )
        {
            // For an unknown ID this is a new empty list that is not stored in the map.
            return TypeList(refID, WhenNotFound.ReturnEmpty);
        }

        public void AddType(int refID, Priorized<ISplSwType> priorizedType)
        {
            // Duplicates are kept; the same type added twice appears twice.
            TypeList(refID, WhenNotFound.CreateNew).Add(priorizedType);
        }
        
        public void AddTypes(int refID, IEnumerable<Priorized<ISplSwType>> priorizedTypes)
        {
            // Registers the ID even when the sequence is empty.
            TypeList(refID, WhenNotFound.CreateNew).AddRange(priorizedTypes);
        }
        
        public bool HasTypes( int refID )
        {
            return TypeList( refID, WhenNotFound.ReturnEmpty ).Count > 0;
        }

        public bool ContainsType(int refID, Priorized<ISplSwType> priorizedType, IEqualityComparer<Priorized<ISplSwType>> equalityComparer)
        {
            // With a null comparer, LINQ's Contains falls back to default equality.
            return TypeList(refID, WhenNotFound.ReturnEmpty).Contains(priorizedType, equalityComparer);
        }

        public void RemoveType(int refID, Priorized<ISplSwType> priorizedType)
        {
            var typeList = TypeList(refID, WhenNotFound.ReturnEmpty);
            // List.Remove deletes only the first equal entry. When that leaves the list empty, the
            // ID itself is dropped. For an unknown ID the removal hits a detached list and has no
            // effect.
            if (typeList.Remove(priorizedType) && !typeList.Any())
            {
                RemoveRefID(refID);
            }
        }

        public void RemoveRefID(int refID)
        {
            // Removing an unknown ID does nothing.
            m_RefIDsToTypes.Remove(refID);
        }

        IList<Priorized<ISplSwType>> TypeList( int refID, WhenNotFound whenNotFound )
        {
            List<Priorized<ISplSwType>> typeList;
            if ( !m_RefIDsToTypes.TryGetValue( refID, out typeList ) )
            {
                switch( whenNotFound )
                {
                    case WhenNotFound.CreateNew:
                        typeList = new List<Priorized<ISplSwType>>();
                        m_RefIDsToTypes.Add( refID, typeList );
                        break;
                    case WhenNotFound.ReturnEmpty:
                        typeList = new List<Priorized<ISplSwType>>();
                        break;
                    default:
                        // Only reachable through an enum value that is not defined.
                        throw new ArgumentOutOfRangeException( "whenNotFound" );
                }
            }
            return typeList;
        }

        /// <summary>
        /// This debugger type proxy serves to improve debugging/watching instances of the <see cref="RefIDsAndTypes"/> class.
        /// </summary>
        /// <remarks>
        /// http://msdn.microsoft.com/en-us/library/x810d419.aspx
        /// </remarks>
        private sealed class DebuggerTypeProxy
        {
            public DebuggerTypeProxy( RefIDsAndTypes refIDsAndTypes )
            {
                // Counts IDs, including any that map to empty lists.
                Count = refIDsAndTypes.m_RefIDsToTypes.Count;
                var aux = new List<string>();
                foreach( var refID in refIDsAndTypes.RefIDs() )
                {
                    // Lists type names in ascending Priority order.
                    var types = refIDsAndTypes.Types( refID ).OrderBy( x => x.Priority ).Select( x => x.PriorizedObject.Name ).ToArray();
                    aux.Add( "RefID: {0} | Type count: {1} | Types: {2}"
                        .FormatWith( refID, types.Length, string.Join( ", ", types ) ) );
                }              
                Items = aux.ToArray();
            }

            public int Count { get; private set; }
            public string[] Items { get; private set; }
        }

        /// <summary>
        /// Owns every list; TypeList hands out these same instances for known IDs, so adding
        /// through them changes the map.
        /// </summary>
        readonly Dictionary<int, List<Priorized<ISplSwType>>> m_RefIDsToTypes = new Dictionary<int, List<Priorized<ISplSwType>>>();

        enum WhenNotFound
        {
            CreateNew,
            ReturnEmpty
        }
    }
}
