/*
 * Exposes an offline TypeInfoContainer through a read-only property.
 */
namespace Siemens.Welrator.Lang.BlockInterface.Compile.Output.OMSp.Comparer.KeepValueComparer.Interface
{
    internal interface ITypeInfoContainerWrapper
    {
        Siemens.Welrator.Lang.BlockInterface.Compile.OMSp.TypeInfoContainer OfflineContainer { get; }
    }
}
