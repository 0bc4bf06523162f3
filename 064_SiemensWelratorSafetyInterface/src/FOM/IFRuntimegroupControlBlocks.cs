using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Runtimegroup control blocks interface.<br/>
    /// <b>NOTE: Do not implement this interface in code outside the failsafe API</b>
    /// </summary>
    [SuppressMessage("ReSharper", "NotAccessedVariable")]
    public interface IFRuntimegroupControlBlocks : IEnumerable<IFInstanceDataBlock>
    {
        /// <summary>
        /// Checks if control1 instance exists
        /// </summary>
        /// <returns>true if element exists</returns>
        bool HasControl1Instance { get; }

        /// <summary>
        /// Gets or sets the control1 instance elements.
        /// </summary>
        /// <value>The control1 instance elements.</value>
        IFInstanceDataBlock Control1Instance { get; set; }

        /// <summary>
        /// Checks if control2 instance exists
        /// </summary>
        /// <returns>true if element exists</returns>
        bool HasControl2Instance { get; }

        /// <summary>
        /// Gets or sets the control2 instance elements.
        /// </summary>
        /// <value>The control2 instance elements.</value>
        IFInstanceDataBlock Control2Instance { get; set; }

        /// <summary>
        /// Checks if controlD instance exists
        /// </summary>
        /// <returns>true if element exists</returns>
        bool HasControlDInstance { get; }

        /// <summary>
        /// Gets or sets the controlD instance elements.
        /// </summary>
        /// <value>The controlD instance elements.</value>
        IFInstanceDataBlock ControlDInstance { get; set; }

        /// <summary>
        /// Gets or sets the controlRt instance elements. Only for internal use
        /// </summary>
        /// <value>The controlRt instance elements.</value>
        IFInstanceDataBlock ControlRtInstance { get; set; }

        /// <summary>
        /// Gets or sets the number of the control1 idb
        /// </summary>
        /// <value>The control1 DB number.</value>
        int Ctrl1IdbNrStore { get; set; }

        /// <summary>
        /// Gets or sets the number of the control2 idb
        /// </summary>
        /// <value>The control2 DB number.</value>
        int Ctrl2IdbNrStore { get; set; }

        /// <summary>
        /// Gets or sets the IDB-Symbol for control1 in runtimegroup.
        /// </summary>
        string Control1IDBSymbol { get; set; }
    }
}
