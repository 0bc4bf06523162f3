/*
 * Holds three static lists of model type ids that the consistency-check change listener treats as
 * collectable. The general set is kept apart from a V0 set and from a fallback set of block data
 * types. The lists are built once, when the class is first used.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Safety.Model;
using FCommunication = global::Siemens.Welrator.Safety.Model.FCommunication;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener
{
    internal static class RelevantObjectChanges
    {
        public static readonly IList<TypeId> CollectableTypeIds = new List<TypeId> {
            FailsafeProgramSettings.TypeId,
            ProgramCycleEventData.TypeId,
            CyclicInterruptEventData.TypeId,
            SynchronousCycleEventData.TypeId,
            FKey.TypeId,
            FailsafeInfo.TypeId,
            RuntimegroupInfo.TypeId,
            RuntimegroupCommunicationInfo.TypeId,
            FCommunication.TypeId,
            FailsafeCompilationInfo.TypeId
        };

        /// <summary>
        /// Module, channel and user-type data ids, kept separate from the general set under the V0
        /// name.
        /// </summary>
        public static readonly IList<TypeId> CollectableTypeIds_V0 = new List<TypeId> {
            FModuleInfo.TypeId,
            FChannelInfo.TypeId,
            UserTypeData.TypeId
        };

        /// <summary>
        /// Limited to code-block and data-block data types.
        /// </summary>
        public static readonly IList<TypeId> CollectableTypeIds_FallbackBlockReferrers = new List<TypeId> {
            CodeBlockData.TypeId,
            DataBlockData.TypeId,
         };
    }
}
