/*
 * Decorates a V12 call part so that the call-box usage repair algorithm can read the ids it needs
 * and write the recomputed usage. It does so by mapping the ICallPartRepairCallBoxUsageAlgo
 * members onto the part's CallPartData.
 */
using System;

using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.RepairCallBoxUsage.Algorithm.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.RepairCallBoxUsage.V12.Impl
{
    internal class CallPartRepairCallBoxUsageV12 : CallPartBaseV12, ICallPartRepairCallBoxUsageAlgo
    {
        /// <summary>
        /// Handle call part data from FLD.
        /// </summary>
        /// <param name="netBase">Base net.</param>
        /// <param name="createCallPartExchangeToDecorate">Delegate CallPart to decorate.</param>
        public CallPartRepairCallBoxUsageV12(NetBaseV12 netBase, Func<IExchangeCallPartV12> createCallPartExchangeToDecorate)
            : base(netBase, createCallPartExchangeToDecorate)
        {
        }

        /// <summary>
        /// Null when the call part data holds no block-interface-info id; the algorithm then
        /// resolves no block and computes Undef.
        /// </summary>
        public int? BlockInterfaceInfoIdentRefId
        {
            get
            {
                return CallPartData.BlockInterfaceInfoIdentRefId;
            }
        }

        /// <summary>
        /// The setter writes straight into CallPartData, so the algorithm's assignment changes the
        /// part's data directly.
        /// </summary>
        public CallBoxUsage? CallBoxUsage
        {
            get
            {
                return CallPartData.CallBoxUsage;
            }
            set
            {
                CallPartData.CallBoxUsage = value;
            }
        }

        /// <summary>
        /// Yields the data-block reference's ident id only if that reference was decorated as
        /// ReferenceRepairCallBoxUsageV12, which FactoryRepairCallBoxUsageV12 does for references;
        /// a null or differently typed reference gives null.
        /// </summary>
        public int? InstanceReferenceIdentRefId
        {
            get
            {
                int? instanceReferenceIdentRefId = null;
                if (CallPartData.DataBlockReference is ReferenceRepairCallBoxUsageV12)
                {
                    instanceReferenceIdentRefId = ((ReferenceRepairCallBoxUsageV12)CallPartData.DataBlockReference).IdentRefId;
                }
                return instanceReferenceIdentRefId;
            }
        }
    }
}
