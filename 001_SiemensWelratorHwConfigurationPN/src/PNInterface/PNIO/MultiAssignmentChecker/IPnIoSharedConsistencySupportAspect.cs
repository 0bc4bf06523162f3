/*
 * Bundles the IO system, location navigator and shared interface aspects, so a shared device
 * consistency check gets all three from one object.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.MultiAssignmentChecker
{
    internal interface IPnIoSharedConsistencySupportAspect
    {
        IIoSystemAspect IOSystem { get; }
        ILocationNavigatorProvider LocationNavigatorProvider { get; }
        IPnIoSharedInterfaceAspect SharedDevice { get; }
    }
}
