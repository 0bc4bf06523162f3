using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Openness.ProDiag
{
    /// <summary>
    /// Creates the special "IOpnsSupervisionHandling" object for OPNS.
    /// </summary>
    public class OpnsSupervisionHandlingFactory : DlcBase, IOpnsSupervisionHandlingFactory
    {
        /// <summary>
        /// Creates the Supervision handling.
        /// </summary>
        /// <param name="blockOrTagTable">Block or tag table</param>
        /// <returns>Supervision handling</returns>
        public IOpnsSupervisionHandling CreateOpnsSupervisionHandling(ICoreObject blockOrTagTable)
        {
            // Each call builds a new supervision handling bound to the given block or tag table.
            // Nothing is cached, so two calls for the same object give two separate instances.
            return new OpnsSupervisionHandling(blockOrTagTable);
        }
    }
}
