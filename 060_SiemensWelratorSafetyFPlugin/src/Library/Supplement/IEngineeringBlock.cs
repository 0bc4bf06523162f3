/*
 * Offline block with a settable version GUID and a flag that tells whether a GUID is present.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using System;

namespace Siemens.Welrator.Safety.FPlugin.Library.Supplement
{
    internal interface IEngineeringBlock : IOfflineBlockBase
    {
        Guid VersionGuid { get; set; }

        bool HasVersionGuid { get; }
    }
}
