using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Interface.FOM
{
  /// <summary>
  /// Represents an Instance Data Block of the Failsafe Program
  /// </summary>
  [DigitalSignValidRange]
  public interface IFInstanceDataBlock : IFDataBlock
  {
    /// <summary>
    /// HasFunctionBlock and HasStandardFunctionBlock tell which kind of block this instance belongs
    /// to; FunctionBlock is null for a standard block.
    /// </summary>
    bool HasFunctionBlock { get; }

    bool HasStandardFunctionBlock { get; }

    
    /// <summary>
    /// Gets the FunctionBlock - in case of an StandardDataBlock null.
    /// </summary>
    /// <value>The FunctionBlock.</value>
    [KeyClassified(ProtectionCategory.Link)]
    IFFunctionBlock FunctionBlock { get; }

    /// <summary>
    /// Follows the Try pattern: fFunctionBlock is only valid when the call returns true.
    /// </summary>
    bool TryGetFunctionBlock(out IFFunctionBlock fFunctionBlock);

    /// <summary>
    /// Gets a value indicating whether the data block has a caller (FB or FC).
    /// </summary>
    /// <value><c>true</c> if the data block has a caller; otherwise, <c>false</c>.</value>
    [DigitalSignValidRange(MinimumVersion = 1_01_00)]
    bool HasCaller { get; }
  }
}
