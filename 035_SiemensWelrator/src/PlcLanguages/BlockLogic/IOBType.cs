/*
 * Describes one OB type: its type, instance and display names, and its instance limits. Allowed
 * block numbers are held as MinMax ranges and checked with IsValidNumber. It also lists interface
 * types, whose library numbers are looked up per interface type, attributes, and the languages it
 * is restricted to.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    [PublicUse]
    public interface IOBType
    {
        String TypeName { get; }

        String InstanceName { get; }

        String DisplayName { get; }

        int MaximumInstances { get; }
        int Cardinality { get; }
        bool IsValidNumber(int blockNumber);
        List<MinMax> Numbers { get; }
        List<String> MaxInstRefs { get; }
        List<OBInterfaceType> OBInterfaceTypes { get; }
        List<OBAttribute> OBAttributes { get; }
        List<ProgrammingLanguage> RestrictedOnLanguages { get; }
        int GetLibraryNumber(string interfaceType);
    }
}
