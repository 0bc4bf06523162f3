/*
 * Reports the size in bytes of each ident XML part, keyed by an integer.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.Storage.Interfaces {
    internal interface IIdentXmlPart_Statistics {
        IDictionary<int,long> IdentXmlPartSizes_InBytes { get; }
    }
}
