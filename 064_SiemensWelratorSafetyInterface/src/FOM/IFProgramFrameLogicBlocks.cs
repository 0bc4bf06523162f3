using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Safety.Interface.FOM
{
  /// <summary>
  /// Interface for safety program frame logic blocks.<br/>
  /// <b>NOTE: Do not implement this interface in code outside the failsafe API</b>
  /// </summary>
  [SuppressMessage("ReSharper", "NotAccessedVariable")]
  public interface IFProgramFrameLogicBlocks : IEnumerable<IFBlock>, ITRefExpandoCleanUp
  {
    /// <summary>
    /// Checks if FET schema is set
    /// </summary>
    /// <returns>true if element is set</returns>
    bool HasFEtLISchema { get; }

    /// <summary>
    /// Gets or sets the FET schema element.
    /// </summary>
    /// <value>The FET schema element.</value>
    IFFunctionBlock FEtLISchema { get; set; }

    /// <summary>
    /// Checks if FCR is set
    /// </summary>
    /// <returns>true if element is set</returns>
    bool HasCtrlRuntime { get; }

    /// <summary>
    /// Gets or sets the F C R.
    /// </summary>
    /// <value>The F C R.</value>
    IFFunctionBlock FCtrlRuntime { get; set; }

    /// <summary>
    /// Checks if FCS is set
    /// </summary>
    /// <returns>true if element is set</returns>
    bool HasCtrlSm { get; }

    /// <summary>
    /// Gets or sets the F C S.
    /// </summary>
    /// <value>The F C S.</value>
    IFFunctionBlock FCtrlSm { get; set; }

    /// <summary>
    /// Checks if FCB is set
    /// </summary>
    /// <returns>true if element is set</returns>
    bool HasCtrlBaseId { get; }

    /// <summary>
    /// Gets or sets the F C B.
    /// </summary>
    /// <value>The F C B.</value>
    IFFunctionBlock FCtrlBaseId { get; set; }

    /// <summary>Gets the global context adaption block implemented by the safety system.
    /// This block can be used to call codeblocks of the safety program with a different context than the default savety'S system call in the  block <see cref="FCtrlSm"/> block.</summary>
    IFFunction GlobalContextAdaptionBlock { get; set; }

    /// <summary>Checks if the <see cref="GlobalContextAdaptionBlock"/> is set</summary>
    bool HasGlobalContextAdaptionBlock { get; }
  }
}
