/*
 * Fallback coded block creator. It accepts every plain block, returns a new empty collection so no
 * coded blocks are produced, and HandledPlain always reports false.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks.BlockCreators
{
    internal class NoCodedNeededCreator : ICodedBlockCreator
    {
        #region ICodedBlockCreator members

        /// <summary>
        /// Virtual, so a derived creator can narrow which plain blocks fall to this no-op path.
        /// </summary>
        public virtual bool HandlesPlain(IFPlainBlock plainBlock)
        {
            return true;
        }

        public bool HandledPlain(IFPlainBlock fPlainBlock)
        {
            return false;
        }

        public virtual IEnumerable<IFCodedBlock> CreateFrom(IFPlainBlock plainBlock)
        {
            return new Collection<IFCodedBlock>();
        }
        #endregion
    }
}
