using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.ProDiagSv.UI.Services
{
  /// <summary>
  /// Chooses the icon for a block. The choice depends on whether the block is an instance DB and on
  /// the priority of its supervisions.
  /// </summary>
  public interface IBlockSupervisionEvaluator
  {
    /// <summary>
    /// Returns a suitable icon depending on if the passed in block is an IDB block
    /// and on the priority level of its assigned supervisions.
    /// </summary>
    /// <param name="block">Block to get icon for</param>
    /// <returns>Icon name</returns>
    ImageResource ReturnIconForBlock(IIECPLObject block);
  }
}
