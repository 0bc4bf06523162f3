using System.Collections.Generic;
using System.Text;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded
{
    /// <summary>
    /// Provides Data for the MacroMachine to use.
    /// </summary>
    internal interface IMacroMachineData
    {
        /// <summary>
        /// Gets or sets the current code block.
        /// </summary>
        /// <value>The current code block.</value>
        IFBlock CodeBlock { get; set; }

        /// <summary>
        /// Gets the additional BRIVOBEX code data.
        /// </summary>
        /// <value>The additional BRIVOBEX code data.</value>
        StringBuilder Brivobex { get; }

        /// <summary>
        /// Gets the interface candidates.
        /// </summary>
        /// <value>The interface candidates.</value>
        HashSet<IDataTypeParameter> InterfaceCandidates { get; }
    }
}
