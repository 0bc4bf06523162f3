using System;
using System.Linq;
using System.Security.Cryptography;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Fingerprints;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.DataSink {
  /// <summary>
  /// A concrete <see cref="IFingerprintDataSinkFactory"/> implementation that will return a specialized fingerprint
  /// computation depending on an object of type <see cref="IFingerprintDataCultureContext"/>, that is obtained
  /// from the provided <see cref="ConfigurationData.RawObject"/>-Property. It is required to be an <see cref="ICoreObject"/>
  /// or the method <see cref="CreateDataSink"/> will throw an exception.
  /// </summary>
  internal sealed class FingerprintDataSinkWithProjectCultureFactory : FingerprintDataSinkFactoryBase  {
    #region [Methods: FingerprintDataSinkFactoryBase Overrides]

    /// <summary>
    /// Throws ArgumentException unless RawObject is an ICoreObject. The culture context is resolved
    /// from that object each time a sink is created. Dynamic fragment ids are always enabled, and
    /// the interceptor may be null.
    /// </summary>
    public override IFingerprintDataSinkWithResult CreateDataSink(FingerprintId fingerprintId, ConfigurationData configurationData) {
      ICoreObject rawCoreObject = configurationData.RawObject as ICoreObject;
      if (rawCoreObject == null)
        throw new ArgumentException("There configuration data is required to host an ICoreObject as RawObject!", nameof(configurationData));
      IFingerprintDataCultureContext localeContext = FingerprintDataCultureContextProvider.FromCoreObject(rawCoreObject);
      Func<IFingerprintAlgorithm, int, IFingerprintAlgorithm> interceptor = CreateInterceptorOrNull(fingerprintId, configurationData);
      return new FingerprintDataSinkWithCulture(localeContext, true, interceptor);
    }

    #endregion [Methods: FingerprintDataSinkFactoryBase Overrides]
  }

}
