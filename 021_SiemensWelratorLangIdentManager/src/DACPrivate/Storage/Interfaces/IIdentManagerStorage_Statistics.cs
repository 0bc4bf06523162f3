/*
 * Exposes ident storage statistics through the statistics of its XML parts.
 */
namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.Storage.Interfaces {
    internal interface IIdentManagerStorage_Statistics {
        IIdentXmlPart_Statistics XmlPartStatistics { get; }
    }
}
