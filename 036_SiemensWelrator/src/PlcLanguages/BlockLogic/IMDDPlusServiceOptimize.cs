/*
 * Read-only optimize-related values extending IMDDServiceOptimize: one byte array, two int lists
 * and four int getters, none of them settable.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public interface IMDDPlusServiceOptimize : IMDDServiceOptimize
    {
        byte[] FastAccessLocalSlots { get; }
        List<int> FastAccessBlockPointer { get; }
        List<int> FastAccessLocalPointer { get; }
        int FastAccessInputs { get; }
        int FastAccessOutputs { get; }
        int FastAccessMemory { get; }

        int OptiInfoVersion { get; }
    }
}
