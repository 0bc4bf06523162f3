/*
 * Holds the set of blocks recorded as called during one block's visit. Each callable is added
 * together with all its deep call references, so a value's BlockEvtalinble also matches nested
 * callees. Reset empties the set.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.DOffset
{
    internal class DOffsetState : IDOffsetState
    {
        private readonly HashSet<IBlockEvtalinble> m_CalledEvtalinbles = new HashSet<IBlockEvtalinble>();

        public void Reset()
        {
            m_CalledEvtalinbles.Clear();
        }

        public void AddBlockAsCalled(ICallable callable)
        {
            // HashSet ignores duplicates, so calling the same callee repeatedly is harmless.
            m_CalledEvtalinbles.Add(callable);
            foreach (IBlockEvtalinble calledRef in callable.CallContext.CallReferencesDeep)
            {
                m_CalledEvtalinbles.Add(calledRef);
            }
        }

        public bool BlockHasBeenCalled(IEvtalinbleValue called)
        {
            return m_CalledEvtalinbles.Contains(called.BlockEvtalinble);
        }
    }
}
