/*
 * Adapts the converter factory interface to the business-layer factory: each Get method passes its
 * version straight to the matching Create method and returns that converter. No version
 * comparison, caching or fallback happens here, so the injected factory alone decides which
 * converter a version yields.
 */
using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions;
using Siemens.Welrator.Safety.Tia.OnlineService.Blocks.Attributes;
using Siemens.Welrator.Safety.Tia.OnlineService.Factories;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    /// <summary>
    ///     Handles the versions of the ExecutionSystem online.
    /// </summary>
    internal class OnlineEsVersionHandling : IOnlineConverterFactory
    {
        private readonly IOnlineServiceBlFactory m_OnlineServiceBlFactory;

        public OnlineEsVersionHandling(IOnlineServiceBlFactory onlineServiceBlFactory)
        {
            // The factory is checked once here because every method below calls it without a null
            // check.
            if (onlineServiceBlFactory == null)
            {
                throw new ArgumentNullException("onlineServiceBlFactory");
            }
            m_OnlineServiceBlFactory = onlineServiceBlFactory;
        }

        #region IOnlineConverterFactory

        public IOnlineDataConverter<IFailsafeProgramInfo> GetConverter(Version onlineEsVersionSafety)
        {
            return m_OnlineServiceBlFactory.CreateConverter(onlineEsVersionSafety);
        }

        /// <summary>
        /// Program infos and Rtg data have separate converters, both chosen by the same safety ES
        /// version.
        /// </summary>
        public IOnlineDataConverter<IFailsafeRtgData> GetRtgDataConverter(Version onlineEsVersionSafety)
        {
            return m_OnlineServiceBlFactory.CreateRtgDataConverter(onlineEsVersionSafety);
        }

        /// <summary>
        /// Takes no version, so the choice of the default read converter lies wholly with the
        /// factory.
        /// </summary>
        public IOnlineDataConverter<IFailsafeProgramInfo> GetDefaultReadConverter()
        {
            return m_OnlineServiceBlFactory.CreateDefaultReadConverter();
        }

        public IOnlineDataConverter<T> GetDotNetTypesConverter<T>(Version relevantOnlineOrEsVersion)
        {
            return m_OnlineServiceBlFactory.CreateDotNetTypesConverter<T>(relevantOnlineOrEsVersion);
        }

        public IOnlineDataConverter<DateTime> GetDateTimeUtcConverter(Version relevantOnlineOrEsVersion)
        {
            return m_OnlineServiceBlFactory.CreateUtcDateTimeConverter(relevantOnlineOrEsVersion);
        }

        #endregion
    }
}
