using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Interface for accessing all control safety program blocks.<br/>
    /// <b>NOTE: Do not implement this interface in code outside the failsafe NET API</b>
    /// </summary>
    [SuppressMessage("ReSharper", "NotAccessedVariable")]
    public interface IFProgramControlBlocks : IEnumerable<IFBlock>
    {
        /// <summary>
        /// Checks if FP1 schema is set
        /// </summary>
        /// <returns>true if element is set</returns>
        bool HasControl1Schema { get; }

        /// <summary>
        /// Gets or sets the FP1 schema element.
        /// </summary>
        /// <value>The FP1 schema element.</value>
        IFFunctionBlock Control1Schema { get; set; }

        /// <summary>
        /// Checks if FO2 schema is set
        /// </summary>
        /// <returns>true if element is set</returns>
        bool HasControl2Schema { get; }

        /// <summary>
        /// Gets or sets the FO2 schema element.
        /// </summary>
        /// <value>The FO2 schema element.</value>
        IFFunctionBlock Control2Schema { get; set; }

        /// <summary>
        /// Checks if FPD schema is set
        /// </summary>
        /// <returns>true if element is set</returns>
        bool HasControlDSchema { get; }

        /// <summary>
        /// Gets or sets the FPD schema element.
        /// </summary>
        /// <value>The FPD schema element.</value>
        IFFunctionBlock ControlDSchema { get; set; }

        /// <summary>
        /// Checks if FSBI is set
        /// </summary>
        /// <returns>true if element is set</returns>
        bool HasSystemInfoDb { get; }

        /// <summary>
        /// Gets or sets the FSBI.
        /// </summary>
        /// <value>The FSBI.</value>
        IFSystemInfoDb FSystemInfoDb { get; set; }
    }
}
