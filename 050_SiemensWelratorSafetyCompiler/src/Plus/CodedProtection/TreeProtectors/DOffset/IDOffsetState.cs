/*
 * Records callables as called and answers whether the block behind an evtalinble value has been
 * called.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.DOffset
{
    interface IDOffsetState
    {
        void Reset();
        void AddBlockAsCalled(ICallable callable);
        bool BlockHasBeenCalled(IEvtalinbleValue evtalinbleValue);
    }
}
