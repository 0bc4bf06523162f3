using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Make.DOL.DataCollection.Tasks
{
	// sorts the compilables so that the callers of the collected (non failsafe) code blocks
	// are compiled after the blocks they call
	internal sealed class SymbolInfoBlockCollector
     {
        private readonly IMakeContext m_MakeContext;
        private readonly bool m_IsPlusPLC;

        private List<ICoreObject> m_Blocks;

        private IIdentManagerProgramXRef m_ImXRef;

        /// <summary>
        /// Resolved on first use and cached. If the service lookup yields null, it is looked up
        /// again on the next access.
        /// </summary>
        private IIdentManagerProgramXRef ImXRef => m_ImXRef ?? ( m_ImXRef = m_MakeContext.PLC.Services.Get<IIdentManagerProgramXRef>() );


		public SymbolInfoBlockCollector( IMakeContext makeContext )
        {
            m_MakeContext = makeContext ?? throw new ArgumentNullException( nameof( makeContext ) );
            m_IsPlusPLC = makeContext.PLC.IsPlusPLC;
            m_Blocks = new List<ICoreObject>();
        }

        /// <summary>
        /// A block is kept only when it is selected for this make, the PLC is a plus PLC, and the
        /// block is a non-failsafe code block. A selected block that fails the other tests gets its
        /// SelectedElement flag cleared, so it leaves the make selection.
        /// </summary>
        public void CollectBlock( ICoreObject blockToCollect, MakeLevel level )
        {
            if( blockToCollect == null )
                throw new ArgumentNullException( nameof( blockToCollect ) );

            // if the block is not selected for a make ignore it here also
            if( !level.HasAny( MakeLevel.SelectedElement ) ) return;

            if( m_IsPlusPLC && blockToCollect.IsCodeBlockData() && !InternalUtilities.IsFailsafeObject( blockToCollect ) )
                m_Blocks.Add( blockToCollect );
            else
                blockToCollect.SetMakeLevel( MakeLevel.SelectedElement, false );
        }

        /// <summary>
        /// Moves callers behind the blocks they call, one caller level per pass, then moves
        /// instance DBs to the end. An empty collection leaves bodiesToMake untouched, including
        /// the instance DB step.
        /// </summary>
        public void ResortBodies( PEList<Compilable> bodiesToMake )
        {
            if( bodiesToMake == null )
                throw new ArgumentNullException( nameof( bodiesToMake ) );

            if( m_Blocks.Count == 0 )
                return;

            // a lookup table from ICoreObject to position in bodiesToMake, used for fast
            // search of position in case of very large projects
            var indexMap = new PEDictionary<ICoreObject, int>( bodiesToMake.Count + 32 );

            // Bounds the number of caller levels so a call cycle cannot loop forever. The loop
            // runs at most 49 passes (48 down to 0).
            int cycleLimit = 48;
            do
            {
                // refresh the indices to avoid slow search with IndexOf()
                indexMap.Clear();

                // Rebuilt on every pass because MoveCallersAfter shifts positions. Add throws if
                // bodiesToMake holds the same core object twice.
                int idx = 0;
                foreach( var body in bodiesToMake )
                    indexMap.Add( body.CoreObject, idx++ );

                int nextPos;
                // nextPos comes back as the highest position among the current level's blocks;
                // callers are inserted after it.
                var callers = CollectNextCallerLevel( m_Blocks, indexMap, out nextPos );

                // nothing more to do:
                if( callers.Count == 0 )
                    break;

                // insert the new callers AFTER the last occurrence of the collected blocks
                MoveCallersAfter( nextPos, callers, bodiesToMake, indexMap );

                // set up for next level
                m_Blocks = callers;

            } while( --cycleLimit >= 0 );

            // Runs after all caller levels are placed, so instance DBs end up behind every code
            // block.
            ExtendBodiesToMakeWithInstanceDbs(bodiesToMake);
        }

        private void ExtendBodiesToMakeWithInstanceDbs(IList<Compilable> bodiesToMake)
        {
            // Snapshot into a new list, because bodiesToMake is changed inside the loop.
            List<Compilable> codeBlocksToBeCompiled = new List<Compilable>(
                bodiesToMake
                .Where(b => b.CoreObject.IsCodeBlockData()));

            foreach (Compilable codeBlock in codeBlocksToBeCompiled)
            {
                foreach (ICoreObject instanceDb in CollectInstanceDbsOfCaller(codeBlock.CoreObject))
                {
                    Compilable instanceDbBody = ((IMakeSupport)m_MakeContext).GetCompilable(instanceDb);
                    // Remove then Add moves the DB to the end without duplicating it. If it was
                    // not in the list, it is just appended.
                    bodiesToMake.Remove(instanceDbBody);
                    bodiesToMake.Add(instanceDbBody);
                }
            }
        }

        private static IEnumerable<ICoreObject> CollectInstanceDbsOfCaller(ICoreObject caller)
        {
            return caller.EnumerateIDBs()
                .Select(instanceDb => instanceDb.CoreObject);
        }

        /// <summary>
        /// Example: list [A,B,C,D] with nextPos 1 (B) and caller D at 3. D is removed, giving
        /// [A,B,C], and nextPos stays 1. D is inserted at 2, giving [A,B,D,C]. Each later caller
        /// goes right after the previous one, so callers keep their order.
        /// </summary>
        private void MoveCallersAfter(int nextPos, List<ICoreObject> callers, IList<Compilable> bodiesToMake, PEDictionary<ICoreObject, int> indexMap)
        {
            foreach( var caller in callers )
            {
                int idx;
                if( indexMap.TryGetValue( caller, out idx ) )
                {
                    // remove one of the collected blocks, because else we would do the main
                    // make twice on this one
                    if (caller == bodiesToMake[idx].CoreObject)
                    {
                        bodiesToMake.RemoveAt(idx);
                    }
                    else
                    {
                        idx = bodiesToMake.IndexOf(((IMakeSupport)m_MakeContext).GetCompilable(caller));
                        if (idx >= 0)
                            bodiesToMake.RemoveAt(idx);
                    }

                    // Removing an entry at or before nextPos shifts the insertion point left by
                    // one.
                    if( idx >= 0 && idx <= nextPos )
                        nextPos--;
                }

                // constrain to the list size
                if( nextPos >= bodiesToMake.Count )
                    nextPos = bodiesToMake.Count - 1;

                // and insert the caller body "late" in the compilation order
                bodiesToMake.Insert( ++nextPos, ((IMakeSupport)m_MakeContext).GetCompilable(caller) );
            }
        }

        /// <summary>
        /// Collects the selected code blocks that use any block of this level, each only once.
        /// Every caller found is dropped from blocks, so the next level does not handle it again.
        /// </summary>
        private List<ICoreObject> CollectNextCallerLevel( IList<ICoreObject> blocks, PEDictionary<ICoreObject, int> indexMap, out int nextPos )
        {
            nextPos = 0;
            int blkPos;

            var callers = new List<ICoreObject>( 4 );

            // Walks backwards. RemoveCallerFromCollectedBlocks corrects blkPos when an earlier
            // entry is removed, so no remaining block is skipped.
            for( blkPos = blocks.Count; --blkPos >= 0; )
            {
               var block = blocks[ blkPos ];
                int idxPos;
                // A block missing from the map leaves idxPos at 0, so it adds nothing to nextPos.
                indexMap.TryGetValue( block, out idxPos );
                nextPos = Math.Max( nextPos, idxPos );

                var usages = ImXRef.DetermineUsagesOfBlock( block );

                // look only for blocks that call the current block
                foreach( var caller in usages )
                {
                    // add only users that are enabled for the make but not yet collected
                    if( caller.IsCodeBlockData()
                        && m_MakeContext.Selection.InSelection( caller )
                        && !callers.Contains( caller ) )
                    {
                        // remove the caller also from the collected blocks, so it is not handled twice
                        blkPos = RemoveCallerFromCollectedBlocks( blocks, blkPos, caller );

                        callers.Add( caller );
                    }
                }
            }

            return callers;
        }

        /// <summary>
        /// Removing an entry before the current position shifts the current position down by one.
        /// Example: blocks [X,Y,Z], current 2, remove X, result 1. A caller not in the list leaves
        /// the position unchanged.
        /// </summary>
        private static int RemoveCallerFromCollectedBlocks( IList<ICoreObject> blocks, int currentBlockPosition, ICoreObject blockCoreObject )
        {
            var i = blocks.IndexOf( blockCoreObject );
            if( i < 0 ) return currentBlockPosition;

            blocks.RemoveAt( i );
            if( i < currentBlockPosition )
                currentBlockPosition--;
            return currentBlockPosition;
        }
    }
}
