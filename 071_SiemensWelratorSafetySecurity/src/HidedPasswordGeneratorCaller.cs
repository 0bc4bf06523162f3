using Siemens.Welrator.Safety.Interface.Security;

namespace Siemens.Welrator.Safety.Security
{
  /// <summary>
  /// This class is used by the engineering for the validation of the project password.
  /// </summary>
  public class HidedPasswordGeneratorCaller : IHidedPasswordGeneratorCaller
  {
  }
}
