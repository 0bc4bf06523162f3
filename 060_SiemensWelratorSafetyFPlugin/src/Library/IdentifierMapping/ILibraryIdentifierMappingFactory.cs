/*
 * Creates a library identifier mapping for a block, keyed either by a local constant name or by a
 * tracer B-signature description.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.FPlugin.Library.IdentifierMapping
{
    internal interface ILibraryIdentifierMappingFactory
    {
        ILibraryIdentifierMapping CreateMapping(IOfflineBlockBase block, string localConstantName);
        ILibraryIdentifierMapping CreateMapping(IOfflineBlockBase block, ITracerBSignatureDescription tracerBSignatureDescription);
    }
}
