/*
 * Supplies fingerprint computation with the cultures to consider. A culture-sensitive context is
 * built from a core object's culture manager, reading its used cultures once at construction; a
 * shared invariant context reports no sensitivity and yields no cultures.
 */
namespace Siemens.Welrator.PlcLanguages.FingerprintService
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Welrator.Lang.Toolbox.Tia;
    using Siemens.Welrator.PlcLanguages.Fingerprints;

    internal class FingerprintDataCultureContextProvider : IFingerprintDataCultureContext
    {
        /// <summary>
        /// Created once and shared by all callers, since the invariant context has no fields.
        /// </summary>
        public static readonly IFingerprintDataCultureContext s_InvariantCultureContext = new InvariantCultureContextProvider();
        private readonly CultureInfo[] m_CultureIDs;

        public static IFingerprintDataCultureContext InvariantCultureContext => s_InvariantCultureContext;

        public static IFingerprintDataCultureContext FromCoreObject(ICoreObject coreObject)
        {
            // The culture manager comes from the object's environment services; a null result is
            // rejected by the constructor.
            var cultureManager = (ICultureManager)coreObject.GetAttributeSet<ICoreAttributes>().Environment.GetService(typeof(ICultureManager));
            return new FingerprintDataCultureContextProvider(cultureManager);
        }

        public FingerprintDataCultureContextProvider(ICultureManager cultureManager)
        {
            if (cultureManager == null)
            {
                throw new System.ArgumentNullException(nameof(cultureManager), "The parameter must not be NULL!");
            }

            // ToArray takes a snapshot, so cultures added to the manager later are not seen, and
            // sorting by LCID gives every consumer the same order.
            this.m_CultureIDs = cultureManager.GetUsedCultures().OrderBy(d => d.LCID).ToArray();
        }

        bool IFingerprintDataCultureContext.IsCultureSensitive => true;

        IEnumerable<CultureInfo> IFingerprintDataCultureContext.Cultures => this.m_CultureIDs;

        private class InvariantCultureContextProvider : IFingerprintDataCultureContext
        {
            bool IFingerprintDataCultureContext.IsCultureSensitive => false;

            IEnumerable<CultureInfo> IFingerprintDataCultureContext.Cultures
            {
                get
                {
                    yield break;
                }
            }
        }
    }
}
