using Siemens.Automation.ObjectFrame;


namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
    // ReSharper disable once UnusedMember.Global (used via IDeclaration)
    // While this only has one Method, it is a Service that can be used by Libraries and its therefore reasonable
    // to have an interface for decoupling you dependencies
    internal interface IReleasedVersionProvider
    {
        // 38109 - currently only called from Library code. If called from the intrusion- or bulk-engine, a GetReleasedCopyVersionElement needs
        //         to go to the typelib service and the DomainService interface needs to be passed into the ReleasedVersionProvider
        ICoreObject GetReleasedCopyVersionElement(ICoreObject typeLibInstance);
    }
}
