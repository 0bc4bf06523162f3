using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <summary>
    /// Represents a read debug operand.
    /// </summary>
    /// <typeparam name="TValue">The value type</typeparam>
    internal class ReadDebugOperand<TValue> 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReadDebugOperand&lt;T&gt;">ReadDebugOperand\&lt;TValue\&gt;</see> class.
        /// </summary>
        /// <param name="plusStatement">The plus statement.</param>
        /// <param name="value">The value.</param>
        public ReadDebugOperand(IPlusStatement plusStatement, TValue value) : this(Enumerable.Repeat(plusStatement, 1), value)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadDebugOperand&lt;T&gt;">ReadDebugOperand\&lt;TValue\&gt;</see> class.
        /// </summary>
        /// <param name="plusStatements">The plus statements.</param>
        /// <param name="value">The value.</param>
        public ReadDebugOperand(IEnumerable<IPlusStatement> plusStatements, TValue value)
        {
            // The sequence is stored without being copied or enumerated, so a lazy sequence is
            // re-evaluated on every enumeration.
            PlusStatements = plusStatements;
            Value = value;
        }


        /// <summary>
        /// Gets the plus statements.
        /// </summary>
        public IEnumerable<IPlusStatement> PlusStatements { get; private set; }

        /// <summary>
        /// Gets the value of this instance.
        /// </summary>
        public TValue Value { get; private set; }
    }
}
