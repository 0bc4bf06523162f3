using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder.ErrorLogger;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder
{
    /// <summary>
    /// Static entry point that hands the check, the repair and the error logging to the
    /// implementation classes.
    /// </summary>
    internal static class ZIOrderCheck
    {
        /// <summary>
        /// Runs the ZIOrder check without fixing the ZIOrder.
        /// If you want to fix it call <see cref="TryRepairZIOrder"/>.
        /// </summary>
        public static IZICheckResult RunZIOrderCheck(IZIOrderDependency dependency)
        {
            return CheckZIOrder.Check(dependency);
        }

        /// <summary>
        /// Runs the ZIOrder check and tries to repair if errors are found
        /// </summary>
        /// <returns><c>true</c> if fixed </returns>
        public static bool TryRepairZIOrder(IZIOrderDependency dependency)
        {
            // Repairs the order through the same dependency object that is used for the check.
            return CheckZIOrder.Repair(dependency);
        }

        /// <summary>
        /// Logs the errors.
        /// This is a generic method to log all errors from a <see cref="IZICheckResult"/>
        /// to an another system using <see cref="IErrorLogger"/>.
        /// </summary>
        public static void LogErrors(this IZICheckResult result, IErrorLogger errorLogger)
        {
            // Wraps the given logger so that every error in the result is passed on to it.
            IZICheckErrorLogger logger = new ZICheckErrorLogger(errorLogger);
            logger.LogErrors(result);
        }
    }
}
