/*
 * Builds ISolutionCollection views that turn source items into completion entries on demand. The
 * adapters over lists, browsable collections, data collections and declarations call a conversion
 * function on each read instead of storing entries. Merge interleaves several sorted collections
 * into one natural order, producing entries lazily as higher indices are requested. Concat chains
 * collections end to end by mapping an index through running totals. FreeResources releases the
 * underlying sources, and afterwards the browsable and data adapters throw ObjectDisposedException
 * on access.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
   
   internal static class SolutionCollection
   {
      /// <summary>
      /// One shared empty instance serves every request, since it holds no state.
      /// </summary>
      private static readonly ISolutionCollection s_EmptyCollection = new EmptySolutionCollection();
      public static ISolutionCollection Empty
      { get { return s_EmptyCollection; } }
      private class EmptySolutionCollection : ISolutionCollection
      {
         public IEnumerator<ISolution> GetEnumerator()
         { return Enumerable.Empty<ISolution>().GetEnumerator(); }
         IEnumerator IEnumerable.GetEnumerator()
         { return GetEnumerator(); }
         public int Count
         { get { return 0; } }
         public ISolution this[int index]
         { get { throw new IndexOutOfRangeException(); } }
         public void FreeResources()
         {}
      }
      private class GenericListSolutionCollection<T> : ISolutionCollection
      { private readonly IList<T> m_List;
         private readonly Func<T, ISolution> m_Func;
         /// <summary>
         /// Both arguments are required; the list is held by reference, so later changes to it show
         /// through Count and the indexer.
         /// </summary>
         public GenericListSolutionCollection(IList<T> list, Func<T, ISolution> func)
         { if (list == null)
            { throw new ArgumentNullException("list"); }
            if (func == null)
            { throw new ArgumentNullException("func"); }
            m_List = list;
            m_Func = func; }
         public IEnumerator<ISolution> GetEnumerator()
         { return m_List.Select(m_Func).GetEnumerator(); }
         IEnumerator IEnumerable.GetEnumerator()
         { return GetEnumerator(); }
         public int Count
         { get { return m_List.Count; } }
         public ISolution this[int index]
         { get
            { if (index < 0 || index >= Count)
               { throw new IndexOutOfRangeException(); }
               // The conversion runs on every read, so reading the same index twice calls func
               // twice.
               ISolution solution = m_Func.Invoke(m_List[index]);
               return solution; } }
         public void FreeResources()
         { }
      }
      /// <summary>
      /// Owns the browsable collection: FreeResources disposes it and clears the field, and every
      /// other member checks that field before use.
      /// </summary>
      private class BrowsableCollectionSolutionCollection : ISolutionCollection
      { private IBrowsableCollection m_Collection;
         private readonly Func<IBrowsable, ISolution> m_Func;
         public BrowsableCollectionSolutionCollection(IBrowsableCollection collection, Func<IBrowsable, ISolution> func)
         { if (collection == null)
            { throw new ArgumentNullException("collection"); }
            if (func == null)
            { throw new ArgumentNullException("func"); }
            m_Collection = collection;
            m_Func = func; }
         
         public IEnumerator<ISolution> GetEnumerator()
         { if (m_Collection == null)
            { throw new ObjectDisposedException(typeof(IBrowsableCollection).FullName); }
            // Items are cast to IBrowsable and mapped lazily, so entries are produced only as
            // enumeration advances.
            return m_Collection.Cast<IBrowsable>().Select(m_Func).GetEnumerator(); }
         IEnumerator IEnumerable.GetEnumerator()
         { return GetEnumerator(); }
         public int Count
         { get
            { if (m_Collection == null)
               { throw new ObjectDisposedException(typeof(IBrowsableCollection).FullName); }
               return m_Collection.Count; } }
         public ISolution this[int index]
         { get
            { if (m_Collection == null)
               { throw new ObjectDisposedException(typeof(IBrowsableCollection).FullName); }

               if (index < 0 || index >= Count)
               { throw new IndexOutOfRangeException(); }
               ISolution solution = m_Func.Invoke(m_Collection[index]);
               return solution; } }
         public void FreeResources()
         { if (m_Collection != null)
            { m_Collection.Dispose();
               m_Collection = null; } }
      }
      /// <summary>
      /// Follows the browsable adapter's pattern but releases its source through FreeResources
      /// instead of Dispose.
      /// </summary>
      private class DataCollectionSolutionCollection<TData> : ISolutionCollection
      { private IDataCollection<TData> m_Collection;
         private readonly Func<TData, ISolution> m_Func;
         public DataCollectionSolutionCollection(IDataCollection<TData> collection, Func<TData, ISolution> func)
         { if (collection == null)
            { throw new ArgumentNullException("collection"); }
            if (func == null)
            { throw new ArgumentNullException("func"); }
            m_Collection = collection;
            m_Func = func; }
         public IEnumerator<ISolution> GetEnumerator()
         { if (m_Collection == null)
            { throw new ObjectDisposedException(typeof(IBrowsableCollection).FullName); }
            return m_Collection.Select(m_Func).GetEnumerator(); }
         IEnumerator IEnumerable.GetEnumerator()
         { return GetEnumerator(); }
         public int Count
         { get
            { if (m_Collection == null)
               { throw new ObjectDisposedException(typeof(IDataCollection<TData>).FullName); }
               return m_Collection.Count; } }
         public ISolution this[int index]
         { get
            { if (m_Collection == null)
               { throw new ObjectDisposedException(typeof(IBrowsableCollection).FullName); }

               if (index < 0 || index >= Count)
               { throw new IndexOutOfRangeException(); }
               ISolution solution = m_Func.Invoke(m_Collection[index]);
               return solution; } }
         public void FreeResources()
         { if (m_Collection != null)
            { m_Collection.FreeResources();
               m_Collection = null; } }
      }
      private class DeclarationSolutionCollection<TDeclaration> : ISolutionCollection
       where TDeclaration : IDeclaration
      { private readonly IList<TDeclaration> m_Declarations;
         private readonly Func<TDeclaration, ISolution> m_Func;
         public DeclarationSolutionCollection(IEnumerable<TDeclaration> declarations, Func<TDeclaration, ISolution> func)
         { var dclList = declarations?.ToList() ?? throw new ArgumentNullException(nameof(declarations));
            m_Declarations = dclList;
            m_Func = func ?? throw new ArgumentNullException(nameof(func)); }

         public IEnumerator<ISolution> GetEnumerator()
         { return m_Declarations.Select(m_Func).GetEnumerator(); }

         IEnumerator IEnumerable.GetEnumerator()
         { return GetEnumerator(); }

         public int Count
         { get { return m_Declarations.Count; } }

         public ISolution this[int index]
         { get
            { if (index < 0 || index >= Count)
               { throw new IndexOutOfRangeException(); }
               return m_Func.Invoke(m_Declarations[index]); }
         }

         public void FreeResources()
         { }
      }

        /// <summary>
        /// Merges collections into one sequence in the order of NaturalOrderSolutionComparer; the
        /// result is sorted when each source is. m_Indices holds each source's next unconsumed
        /// position, and m_SolutionCache holds that source's head once it has been read.
        /// m_Solutions keeps every merged entry produced so far.
        /// </summary>
        private class MergeSolutionCollection : ISolutionCollection
      { private readonly IList<ISolutionCollection> m_SolutionCollections;
         private readonly Int32[] m_Indices;
         private readonly ISolution[] m_SolutionCache;
         private readonly Int32 m_Count;
         private readonly IList<ISolution> m_Solutions;
         public MergeSolutionCollection(IList<ISolutionCollection> collections)
         { if (collections.Any(collection => collection == null))
            { throw new ArgumentException("Parameter must not contain null values.", nameof(collections)); }
            m_SolutionCollections = collections;
            m_Indices = new Int32[collections.Count];
            m_SolutionCache = new ISolution[collections.Count];
            // The count is fixed at construction as the sum of the sources' counts; for example,
            // sources of 3 and 2 items give 5.
            m_Count = collections.Sum(collection => collection.Count);
            m_Solutions = new PEList<ISolution>(m_Count); }

         public IEnumerator<ISolution> GetEnumerator()
         { for (Int32 i = 0; i < Count; i++)
            { yield return this[i]; } }

         IEnumerator IEnumerable.GetEnumerator()
         { return GetEnumerator(); }

         public Int32 Count
         { get { return m_Count; } }

         public ISolution this[Int32 index]
         { get
            { if (index < 0 || index >= Count)
               { throw new IndexOutOfRangeException(); }

               // Positions beyond those already merged are filled in order up to the requested
               // one. For example, reading index 4 when 2 entries exist merges positions 2, 3 and
               // 4; lower indices are then served from m_Solutions.
               if (index >= m_Solutions.Count)
               {
                  for (Int32 curIndex = m_Solutions.Count; curIndex <= index; curIndex++)
                  {
                     var solution = FindNextSolution();
                     m_Solutions.Add(solution);
                  }
               }
               return m_Solutions[index];
            }
         }
         /// <summary>
         /// Frees each source, then clears the merged entries, the positions and the cached heads,
         /// so merging would restart from the first item of each source.
         /// </summary>
         public void FreeResources()
         { foreach (ISolutionCollection collection in m_SolutionCollections)
            { collection.FreeResources(); }

            m_Solutions.Clear();
            Array.Clear(m_Indices, 0, m_Indices.Length);
            Array.Clear(m_SolutionCache, 0, m_SolutionCache.Length);
         }

         /// <summary>
         /// Picks the lowest current head among all sources, and on a tie the earlier source wins
         /// because a head replaces the result only when it compares strictly lower. If source 1's
         /// head is lower than source 0's, source 1's head is returned and only source 1 advances.
         /// </summary>
         private ISolution FindNextSolution()
         {
            IComparer<ISolution> comparer = NaturalOrderSolutionComparer.Instance;

            ISolution result = null;
            Int32 collIndex = -1;

            for (Int32 curCollIndex = 0; curCollIndex < m_SolutionCollections.Count; curCollIndex++)
            {
               var curCollection = m_SolutionCollections[curCollIndex];
               if (curCollection == null)
                  continue;
               
               var curIndex = m_Indices[curCollIndex];
               // A source whose position has reached its count is exhausted and skipped.
               if (curIndex >= curCollection.Count)
                  continue;

               // A head is read from its source once and kept until consumed, so repeated scans do
               // not call the converting indexer again.
               var curSolution = m_SolutionCache[curCollIndex] ?? (m_SolutionCache[curCollIndex] = curCollection[curIndex]);
               if (result == null || comparer.Compare(result, curSolution) > 0)
               {
                  result = curSolution;
                  collIndex = curCollIndex;
               }
            }

            // Null results when every source is exhausted.
            if (collIndex < 0)
            {
               return null;
            }

            IncrementIndices(collIndex);
            return result;
         }

         /// <summary>
         /// Advances the chosen source and drops its cached head, so the next scan reads that
         /// source's following item.
         /// </summary>
         private void IncrementIndices(Int32 index)
         { m_Indices[index]++;
            m_SolutionCache[index] = null; }
      }

      /// <summary>
      /// Chains collections end to end. m_UpperBounds holds running totals, so source i covers
      /// merged indices up to but not including m_UpperBounds[i]; for example, counts 3, 0 and 2
      /// give bounds 3, 3 and 5 and a total of 5.
      /// </summary>
      private class ConcatSolutionCollection : ISolutionCollection
      { private readonly IList<ISolutionCollection> m_SolutionCollections;
         private readonly Int32 m_Count;
         private readonly Int32[] m_UpperBounds;
         public ConcatSolutionCollection(IList<ISolutionCollection> collections)
         { m_SolutionCollections = collections;
            m_UpperBounds = new Int32[collections.Count];
            Int32 count = 0;
            for (Int32 curIndex = 0; curIndex < collections.Count; curIndex++)
            { var collection = collections[curIndex];
               // A null source adds no items, so its bound repeats the previous total.
               if (collection != null)
               { count += collection.Count; }
               m_UpperBounds[curIndex] = count; }
            m_Count = count; }
         public IEnumerator<ISolution> GetEnumerator()
         { for (Int32 i = 0; i < Count; i++)
            { yield return this[i]; } }

         IEnumerator IEnumerable.GetEnumerator()
         { return GetEnumerator(); }

         public Int32 Count
         { get { return m_Count; } }

         public ISolution this[Int32 index]
         { get
            { if (index < 0 || index >= Count)
               { throw new IndexOutOfRangeException(); }
               // Scans for the first bound above the index. With bounds 3, 3 and 5, index 4 finds
               // source 2, takes its start as 5 - 2 = 3 and reads local index 1. Empty and null
               // sources are passed over because their bound equals the previous one.
               for (Int32 curCollIndex = 0; curCollIndex < m_UpperBounds.Length; curCollIndex++)
               { var curUpperBound = m_UpperBounds[curCollIndex];
                  if (curUpperBound > index)
                  { var collection = m_SolutionCollections[curCollIndex];
                     var collAccuCount = curUpperBound - collection.Count;
                     return collection[index - collAccuCount]; } }
               // Should never happen...
               return null; }
         }
         /// <summary>
         /// Null sources are skipped by the null-conditional call.
         /// </summary>
         public void FreeResources()
         { foreach (ISolutionCollection collection in m_SolutionCollections)
            { collection?.FreeResources(); } }
      }
      /// <summary>
      /// Items already are solutions, so the identity mapping is used.
      /// </summary>
      public static ISolutionCollection FromSolutions(IList<ISolution> solutions)
      { return new GenericListSolutionCollection<ISolution>(solutions, a => a); }
      /// <summary>
      /// The params array itself serves as the list, without copying.
      /// </summary>
      public static ISolutionCollection FromSolutions(params ISolution[] solution)
      { return FromSolutions((IList<ISolution>)solution); }
      public static ISolutionCollection FromBrowsableCollection(IBrowsableCollection collection, Func<IBrowsable, ISolution> func)
      { return new BrowsableCollectionSolutionCollection(collection, func); }
      public static ISolutionCollection FromDataCollection<TData>(IDataCollection<TData> collection, Func<TData, ISolution> func)
      { return new DataCollectionSolutionCollection<TData>(collection, func); }
      public static ISolutionCollection FromDeclarationCollection<TDeclaration>(IEnumerable<TDeclaration> collection, Func<TDeclaration, ISolution> func)
       where TDeclaration : IDeclaration
      { return new DeclarationSolutionCollection<TDeclaration>(collection, func); }
      public static ISolutionCollection Merge(params ISolutionCollection[] collections)
      { return Merge((IList<ISolutionCollection>)collections); }
      /// <summary>
      /// Converted with ToPEList so that the IList overload, which needs indexing and a count, is
      /// used.
      /// </summary>
      public static ISolutionCollection Merge(IEnumerable<ISolutionCollection> collections)
      { return Merge(collections.ToPEList()); }
      public static ISolutionCollection Merge(IList<ISolutionCollection> collections)
      { return new MergeSolutionCollection(collections); }
      /// <summary>
      /// Unlike Merge, Concat keeps each source's own order and accepts null sources.
      /// </summary>
      public static ISolutionCollection Concat(params ISolutionCollection[] collections)
      { return Concat((IList<ISolutionCollection>)collections); }
      public static ISolutionCollection Concat(IList<ISolutionCollection> collections)
      { return new ConcatSolutionCollection(collections); }
   }

}
