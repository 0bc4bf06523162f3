using System.Diagnostics.CodeAnalysis;
using System.Linq;
using JetBrains.Annotations;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// The check if a version is consistent is implemented within the version object.
    /// By copy library types have implemented its own checker because additional checks are
    /// required by the release mechanism to ensure proper behaviour during resync.
    /// </summary>
    [SuppressMessage("Copyright", "PC001:FileHeaderCopyrightCheck",
        Justification = "Copyright on counterpart.")]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
        Justification = "The high number of dependency indicates that this class should be split in most cases.")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly",
        Justification = "Resolve me")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented",
        Justification = "Resolve me")]
    public class ByCopyVersionConsistencyChecker : IVersionConsistencyChecker
    {
        private ByCopyIECPLVersionLogicObject m_ByCopyIECPLVersionLogicObject;

        /// <summary>
        /// Indicates whether the version is considered to be consistent after the check operation is finished.
        /// </summary>
        private bool m_IsConsistent;

        public ByCopyVersionConsistencyChecker(ByCopyIECPLVersionLogicObject byCopyIECPLVersionLogicObject)
        {
            m_ByCopyIECPLVersionLogicObject = byCopyIECPLVersionLogicObject;
        }

        /// <inheritdoc />
        public bool IsRequired()
        {
            // A check is needed only while the version is in work; released versions are skipped.
            return m_ByCopyIECPLVersionLogicObject.IsInWork();
        }

        /// <inheritdoc />
        public void Check(IBatchProgress progress, IBatchLogger logger)
        {
            DoCheck(progress, logger, ConsistencyCheckMode.CheckConsistency);
        }

        /// <inheritdoc />
        public bool CanRelease(IBatchProgress progress, IBatchLogger logger)
        {
            DoCheck(progress, logger, ConsistencyCheckMode.CanRelease);
            // The flag is read right after DoCheck has set it, so it always reflects this call's
            // batch outcome.
            return m_IsConsistent;
        }

        /// <summary>
        /// Both entry points share this path and differ only in the mode; the result is kept in
        /// m_IsConsistent and overwritten by each run.
        /// </summary>
        private void DoCheck([NotNull] IBatchProgress progress, [NotNull] IBatchLogger logger,
            ConsistencyCheckMode consistencyCheckMode)
        {
            // Only one instance is expected in the project; SingleOrDefault throws when several
            // exist and yields null when none exists or the instance is not an
            // IByCopyInstanceObject.
            IByCopyInstanceObject instanceObject =
                m_ByCopyIECPLVersionLogicObject.GetInstancesInProject().SingleOrDefault() as IByCopyInstanceObject;

            if (instanceObject == null)
            {
                m_IsConsistent = false;
                return;
            }

            // Document user library elements run their preparation batch as is, with no check mode
            // passed on, so Check and CanRelease behave the same for them.
            if (m_ByCopyIECPLVersionLogicObject is IDocumentUserLibraryElement)
            {
                IBatch<IByCopyInstanceObject> preparationBatch = instanceObject.GetPreparationBatch();
                m_IsConsistent = preparationBatch.Execute(progress, logger);
            }
            else
            {
                // The direct cast assumes every other element type returns a
                // ByCopyPrepareInstancesBatch; any other batch type throws InvalidCastException
                // here.
                var prepareInstancesBatch = (ByCopyPrepareInstancesBatch) instanceObject.GetPreparationBatch();

                // All other library elements uses ByCopyPrepareInstancesBatch for the preparation.
                // This batch checks also the consistency of certain tag tables which belong to the library element.
                // The other element types can consist of multiple tag tables.
                // Regarding a release the modified tag tables must ensure that documentation content which
                // refers to named conditions (of respective tag tables) is updated correctly. The batch
                // ByCopyPrepareInstancesBatch is capable of such concept and that knowledge can only
                // be applied when the logic says 'ConsistencyCheckMode.CanRelease'
                prepareInstancesBatch.ConsistencyCheckMode = consistencyCheckMode;
                m_IsConsistent = prepareInstancesBatch.Execute(progress, logger);
            }
        }
    }
}
