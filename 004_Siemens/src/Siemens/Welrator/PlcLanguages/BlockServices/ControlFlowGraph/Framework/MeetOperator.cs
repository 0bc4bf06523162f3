using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework
{
    /// <summary>
    /// Defines a design by contract delegate for meet operators 
    /// calculating the new In set for a section, calculated from its current
    /// state.
    /// </summary>
    /// <typeparam name="TValueSet">The value set.</typeparam>
    /// <typeparam name="TSolution">The section solution set.</typeparam>
    /// <param name="sectionToCalculate">The current state of the section solution.</param>
    /// <param name="other">The current state of an other appropriate section solution.</param>
    /// <returns>The new calculated In state of the section.</returns>
    public delegate TValueSet MeetOperator<TValueSet, TSolution>(TSolution sectionToCalculate, TSolution other);
}
