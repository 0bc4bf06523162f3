/*
 * Adds read tracking to the jump label write state. Reads can be set or the first read
 * overwritten, queries leave out the given values, and Clone copies the state.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    internal interface IJumpLabelVariableReadWriteContextState : IJumpLabelVariableWriteContextState
    {
        ICalculationContext GrabLastWrittenContextInJumpLabelBlockBeforeContextBeforeJlOf(IEvtalinbleValue externalGlobal);

        void SetRead(IEvtalinbleValue evtalinbleValue);
        void OverwriteFirstRead(IEvtalinbleValue evtalinbleValue);
        IEnumerable<IEvtalinbleValue> GetFirstReadAndWrittenContextExcept(IEnumerable<IEvtalinbleValue> exceptContextElements);
        IEnumerable<IEvtalinbleValue> GetFirstReadContextExcept(IEnumerable<IEvtalinbleValue> locallyInCorrectionBlockCorrectedElements);
        IJumpLabelVariableReadWriteContextState Clone();
    }
}
