using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
  /// <summary>
  /// Supplies additional functions to the <see cref="IMakeService"/>.
  /// </summary>
  public interface IMakeServiceHelper
  {
    /// <summary>
    /// Tries to retrieve a <see cref="MakeServiceItem"/> for the given ICoreObject.
    /// </summary>
    /// <param name="iecplObject">The ICoreObject.</param>
    /// <returns>matching <see cref="MakeServiceItem"/>, if successfull; otherwise null</returns>
    IMakeServiceItem GetMakeServiceItemForObject(ICoreObject iecplObject);
  }
}
