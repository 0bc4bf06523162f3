using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Common;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Exceptions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Factories;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation
{
    /// <summary>
    /// Defines Cover Fcpu.
    /// </summary>
    internal class CoverFCpu
        : SupplementBase<IFCpu>, ICoverFCpu, IFObjectCachingState
    {
        public CoverFCpu(IFCpu fObject,
            ISupplementCachingFailsafeObjectFactory fomFactory)
            : base(fObject, fomFactory)
        {
        }

        /// <summary>
        /// Returns the Fcpu of this instance.
        /// </summary>
        public IFCpu FCpu
        {
            get { return FObject; }
        }

        /// <summary>
        /// Returns the Cover Driver Schemas.
        /// </summary>
        public IEnumerable<IDriverCoverSchema> CoverSchemata
        {
            get
            {
                var failsafeInfoCode = FCpu.CpuModel.FailsafeInfoCore;
                // A CPU without failsafe info yields an empty sequence rather than null, so
                // callers can enumerate without checking.
                return (failsafeInfoCode?.GetLinkedObjects(FailsafeInfo.FailsafeInfoToCoverSchemaCodeBlocks)
                    .ToListAndDispose() ?? Enumerable.Empty<ICoreObject>())
                    .Select(FomFactory.Create<IDriverCoverSchema>);
            }
        }

        /// <summary>
        /// This method returns the Cover Driver Schema for the given <see cref="ICoverModule"/> and <see cref="Direction"/>.
        /// </summary>
        /// <param name="conceptModule">The Cover module.</param>
        /// <param name="direction">The direction.</param>
        /// <param name="coverSchema">The found cover schema; or null, if there is none.</param>
        public bool TryGetCoverSchema(ICoverModule conceptModule, Direction direction, out IDriverCoverSchema coverSchema)
        {
            if (conceptModule == null)
                throw new ArgumentNullException("conceptModule");

            // Criteria depend on direction, so one module can map to different schemas for input
            // and output.
            ICoverCriteria criteraNeeded = conceptModule.GetCoverCriteriaFor(direction);
            // More than one schema with equal criteria makes SingleOrDefault throw rather than
            // pick one; none gives null and a false result.
            coverSchema = CoverSchemata.SingleOrDefault(t => t.CoverCriteria.Equals(criteraNeeded));
            return (coverSchema != null);
        }

        /// <summary>
        /// Gibt an, ob die F-CPU vom Typ Plus ist.
        /// </summary>
        public Boolean IsValidCached
        {
            get
            {
                // Reports validity from the CPU type alone, true only for Plus CPUs, with no check
                // of cached data.
                return FCpu.TypeInformation.IsPlus;
            }
        }
    }
}
