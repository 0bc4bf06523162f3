/*
 * Base for cover blocks: every derived block is fixed as a cover block and lists its code blocks.
 * These are its own F code block followed by the multi-instance block of each interface member
 * that has one.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores
{
    abstract class CoverSchemaBase : FFrameLogicBlock, ICoverSchema
    {
        protected CoverSchemaBase(FunctionalBlockData functionalBlockData) : base(functionalBlockData)
        {
        }
    
        public sealed override bool IsCoverBlock => true;

        public IEnumerable<IOfflineBlockBase> AllCodeBlocks
        {
            get
            {
                // Inside an iterator, this check runs on the first MoveNext, not when the property
                // is read.
                CheckForDisposed();
                yield return GetFBlock<IFCodeBlock>();
                foreach (var t in FBlock.BlockInterface.AllMembers.Where(t => t.HasMultiInstanceBlock))
                {
                    yield return t.MultiInstanceBlock;
                }
            }
        }
    }
}
