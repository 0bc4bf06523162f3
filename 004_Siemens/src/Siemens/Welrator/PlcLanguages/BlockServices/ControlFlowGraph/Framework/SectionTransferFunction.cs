using Siemens.Automation.XRef.BL.XM;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework
{
    /// <summary>
    /// Design by contract delegate, which calculates the transferfunction for a 
    /// section.
    /// </summary>
    /// <param name="solution">The current section state.</param>
    /// <returns>The transferfunction result.</returns>
    public delegate TValueSet SectionTransferFunction<TValueSet, TSolution>(TSolution solution);
}
