/*
 * Declares a disposable cache that returns the CultureInfo values for an offline block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Common.Implementation
{
    internal interface IBlockCultureInfoCache : IDisposable
    {
        IEnumerable<CultureInfo> GetCultureInfosFor(IOfflineBlockBase blockBase);
    }
}
