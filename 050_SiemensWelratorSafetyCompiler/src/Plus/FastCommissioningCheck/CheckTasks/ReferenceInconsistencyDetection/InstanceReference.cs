/*
 * Holds one instance usage: the instance name, the block it calls and, for a multi-instance, the
 * block that contains it.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.CheckTasks.ReferenceInconsistencyDetection
{
    internal class InstanceReference
    {
        /// <summary>
        /// The single-instance form leaves MultiInstanceBlock null and IsMultiInstance false.
        /// </summary>
        public InstanceReference(string idbName, IOfflineBlockBase calledBlock)
        {
            Name = idbName;
            CalledBlock = calledBlock;
            IsMultiInstance = false;
            MultiInstanceBlock = null;
        }
        
        /// <summary>
        /// The multi-instance form stores miBlock as MultiInstanceBlock and sets IsMultiInstance.
        /// </summary>
        public InstanceReference(string miName, IOfflineBlockBase miBlock, IOfflineBlockBase calledBlock)
        {
            Name = miName;
            CalledBlock = calledBlock;
            IsMultiInstance = true;
            MultiInstanceBlock = miBlock;
        }

        public string Name { get; }
        public bool IsMultiInstance { get; }
        public IOfflineBlockBase? MultiInstanceBlock { get; }
        public IOfflineBlockBase CalledBlock { get; }
    }
}
