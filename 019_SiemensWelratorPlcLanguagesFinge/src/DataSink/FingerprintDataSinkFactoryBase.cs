using System;
using System.Diagnostics.Contracts;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.FingerprintService.Trace;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.DataSink
{
    internal abstract class FingerprintDataSinkFactoryBase : AbstractDlc, IFingerprintDataSinkFactory
    {
        #region IFingerprintDataSinkFactory Members

        public abstract IFingerprintDataSinkWithResult CreateDataSink(FingerprintId fingerprintId, ConfigurationData configurationData);

        #endregion

        /// <summary>
        /// Returns null while telemetry is disabled, so sinks then use the bare algorithms without
        /// any wrapper.
        /// </summary>
        protected Func<IFingerprintAlgorithm, Int32, IFingerprintAlgorithm> CreateInterceptorOrNull(FingerprintId fingerprintId, ConfigurationData configurationData)
        {
            var coreObject = configurationData.RawObject as ICoreObject;
            Func<IFingerprintAlgorithm, Int32, IFingerprintAlgorithm> funcOrNull = null;
            if(InterceptInfrastructure.TelemetryEnabled)
            {
                var interceptionContext = new InterceptionContext(fingerprintId, coreObject);
                funcOrNull = interceptionContext.Intercept;
            }
            return funcOrNull;
        }

        /// <summary>
        /// The context to add an additional <see cref="IFingerprintAlgorithm"/> that does nothing by itself but needs to provide an identity.
        /// It doesn't rely on the concrete fingerprint sink to provide the identity itself because this would need a change of the fingerprint sinks hosting the actual artifacts.
        /// Rather, these hosting fingerprint sinks have factories that are derived from this one an thusly provide an additional hook by defining this additional fingerprint sink.
        /// </summary>
        private sealed class InterceptionContext
        {
            public InterceptionContext(FingerprintId fingerprintId, ICoreObject coreObject)
            {
                m_FingerprintId = fingerprintId;
                m_CoreObject = coreObject;
            }

            public IFingerprintAlgorithm Intercept(IFingerprintAlgorithm algorithm, Int32 artifactId)
            {
                if(algorithm == null)
                    throw new ArgumentNullException(nameof(algorithm), "The parameter must not be NULL!");
                var result = InterceptInfrastructure.InterceptInstance<IFingerprintAlgorithm>(algorithm, new CoreObjectInterceptContext(m_FingerprintId, m_CoreObject, artifactId));
                // Falls back to the unwrapped algorithm when interception produces no instance.
                return result ?? algorithm;
            }

            private readonly ICoreObject m_CoreObject;
            private readonly FingerprintId m_FingerprintId;
        }
    }
}
