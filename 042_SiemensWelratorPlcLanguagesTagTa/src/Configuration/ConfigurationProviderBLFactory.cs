using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Toolbox;

namespace Siemens.Welrator.PlcLanguages.TagTableFingerprints.Configuration
{
  /// <summary>
  ///   DLC for createing business-logic for <see cref="ConfigurationProviderBL" />
  /// </summary>
  /// <remarks>
  ///   This is an internal class, refer to <see cref="ConfigurationProviderBL" />.
  /// </remarks>
  internal sealed class ConfigurationProviderBLFactory : BusinessLogicDlc
  {
    #region Overrides of CoreObjectLogicDlc

    /// <inheritdoc />
    protected override IBusinessLogicObject CreateBusinessLogicObject(
      ICoreObject coreObject,
      int serviceCookie)
      => new ConfigurationProviderBL(coreObject);

    #endregion
  }
}
