using System;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.Storage.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage
{
    internal sealed class IdentManagerStorage_Statistics : IIdentManagerStorage_Statistics
    {
        /// <summary>
        ///  initializes the ident manager storage runtime statistics.
        /// </summary>
        /// <param name="xmlPartStatistics">Xml part with statistics</param>
        public IdentManagerStorage_Statistics(IIdentXmlPart_Statistics xmlPartStatistics)
        {
            // A null part is rejected here, so XmlPartStatistics is never null once constructed.
            if (xmlPartStatistics == null)
            {
                throw new ArgumentNullException("xmlPartStatistics");
            }

            // The part is held by reference and never replaced; the property has no setter.
            XmlPartStatistics = xmlPartStatistics;
        }

        /// <summary>
        /// Gets the Xml part statistics.
        /// </summary>
        public IIdentXmlPart_Statistics XmlPartStatistics { get; }
    }
}
