using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Runtimegroup frame logic blocks interface.<br/>
    /// <b>NOTE: Do not implement this interface in code outside the failsafe API</b>
    /// </summary>
    [SuppressMessage("ReSharper", "NotAccessedVariable")]
    public interface IFRuntimegroupFrameLogicBlocks : IEnumerable<IFBlock>
    {
        /// <summary>
        /// Checks if FET instance exists
        /// </summary>
        /// <returns>true if element exists</returns>
        bool HasFEtLIInstance { get; }

        /// <summary>
        /// Gets or sets the FET instance elements.
        /// </summary>
        /// <value>The FET instance elements.</value>
        IFInstanceDataBlock FEtLIInstance { get; set; }

        /// <summary>
        /// Checks if systemAckOp instance exists
        /// </summary>
        /// <returns>true if element exists</returns>
        bool HasSystemAckOpInstance { get; }

        /// <summary>
        /// Gets or sets the systemAckOp instance elements.
        /// </summary>
        /// <value>The systemAckOp instance elements.</value>
        IFInstanceDataBlock SystemAckOpInstance { get; set; }

        /// <summary>
        /// Checks if FCR instance exists
        /// </summary>
        /// <returns>true if element exists</returns>
        bool HasCtrlRtInstance { get; }

        /// <summary>
        /// Gets or sets the FCR instance elements.
        /// </summary>
        /// <value>The FCR instance elements.</value>
        IFInstanceDataBlock CtrlRtInstance { get; set; }

        /// <summary>
        /// Checks if FCS instance exists
        /// </summary>
        /// <returns>true if element exists</returns>
        bool HasCtrlSmInstance { get; }

        /// <summary>
        /// Gets or sets the FCS instance elements.
        /// </summary>
        /// <value>The FCS instance elements.</value>
        IFInstanceDataBlock CtrlSmInstance { get; set; }

        /// <summary>
        /// Checks if FCB instance exists
        /// </summary>
        /// <returns>true if element exists</returns>
        bool HasCtrlBaseIdInstance { get; }

        /// <summary>
        /// Gets or sets the FCB instance elements.
        /// </summary>
        /// <value>The FCB instance elements.</value>
        IFInstanceDataBlock CtrlBaseIdInstance { get; set; }

        /// <summary>Checks if the global safety context correction block is set</summary>
        bool HasGlobalCorrectionBlock { get; }

        /// <summary>The block the safety system calls to correct its context</summary>
        IFFunction GlobalCorrectionBlock { get; set; }
    }
}
