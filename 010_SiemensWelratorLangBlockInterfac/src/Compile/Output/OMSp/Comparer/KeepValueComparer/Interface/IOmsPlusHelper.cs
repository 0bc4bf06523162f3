/*
 * Rid-keyed lookups: online type info, offline type info from a wrapped container,
 * anonymous-struct tests and offline block metadata under a root declaration.
 */
using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Output.OMSp.Comparer.KeepValueComparer.Interface
{
    internal interface IOmsPlusHelper
    {
        bool IsAnonymousStruct(uint rid, ITypeInfoContainerWrapper offlineContainerWrapper);
        ITypeInfo GetOnlineTypeInfo(uint rid);
        ITypeInfo GetOfflineTypeInfoFromContainer(uint rid, ITypeInfoContainerWrapper offlineContainerWrapper);
        OfflineBlockMetadata GetOfflineObjectMetadata(uint rid, IDeclaration rootDeclaration);
    }
}
