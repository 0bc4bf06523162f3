/*
 * Decorates a V12 reference to expose the ident reference id stored in its data.
 * CallPartRepairCallBoxUsageV12 reads this id from a call part's data-block reference to find the
 * instance ident.
 */
using System;

using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.RepairCallBoxUsage.V12.Impl
{
    internal class ReferenceRepairCallBoxUsageV12 : ReferenceBaseV12
    {
        /// <summary>
        /// Handle reference data from FLD.
        /// </summary>
        /// <param name="netBase">Base net.</param>
        /// <param name="referenceExchangeToDecorate">Decorated reference data from FLD.</param>
        public ReferenceRepairCallBoxUsageV12(NetBaseV12 netBase, Func<IExchangeReferenceV12> referenceExchangeToDecorate)
            : base(netBase, referenceExchangeToDecorate)
        {
        }

        /// <summary>
        /// Passes ReferenceData.RefId through unchanged; when it is null, no instance ident is
        /// looked up.
        /// </summary>
        public int? IdentRefId
        {
            get
            {
                return ReferenceData.RefId;
            }
        }
    }
}
